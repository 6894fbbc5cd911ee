using UnityEngine;

/// <summary>
/// Marks a place in the scene.
/// </summary>
public class Waypos : MonoBehaviour
{
}
