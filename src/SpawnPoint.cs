using UnityEngine;

/// <summary>
/// A place where a team comes into the game: a point within its radius on the ground.
/// </summary>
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
        Vector2 rnd = Random.insideUnitCircle * radius;
        Vector3 pos = transform.position;
        pos.x += rnd.x;
        pos.z += rnd.y;
        return pos;
    }

    public bool InRange(Vector3 pos)
    {
        return (pos - transform.position).SizeSquared2D() <= radius * radius;
    }
}
