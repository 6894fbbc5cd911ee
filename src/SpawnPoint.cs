using UnityEngine;

// Skeleton: finished under issue 4.
public class SpawnPoint : MonoBehaviour
{
    [SerializeField]
    protected bool isPrimary;
    [SerializeField]
    protected int teamID = -1;
    [SerializeField]
    protected float radius = 1f;

    public bool IsPrimary { get { return isPrimary; } }
    public int TeamID { get { return teamID; } set { teamID = value; } }

    public Vector3 GetSpawnPos()
    {
        return transform.position;
    }

    public bool InRange(Vector3 pos)
    {
        return false;
    }
}
