using UnityEngine;
using System.Collections.Generic;

// Skeleton: finished under issue 4.
public class NavigationManager : MonoSingleton<NavigationManager>
{
    public List<Vector3> FindBestPath(Vector3 from, Vector3 to)
    {
        return new List<Vector3> { to };
    }
}
