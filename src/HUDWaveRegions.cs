/*
 * Holds only a serialized Text reference, waveText, and has no methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDWaveRegions : MonoBehaviour
{
    [SerializeField]
    protected Text waveText = null;
}
