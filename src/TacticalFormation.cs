using UnityEngine;

// Skeleton: finished under issue 4.
public class TacticalFormation
{
    public Vector3 SpawnPosition()
    {
        return Vector3.zero;
    }
}
