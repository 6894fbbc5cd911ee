using UnityEngine;

// Skeleton: finished under issue 4.
public class BaseMoveComponent : MonoBehaviour
{
    public float MaxSpeed = 2f;
    public float SpeedModifier = 1f;

    public float ModifiedMaxSpeed { get { return MaxSpeed * SpeedModifier; } }
    public Vector3 Velocity { get; protected set; }

    public void RequestDirectMove(Vector3 destination, bool isForce)
    {
    }

    public void MoveTowards(Vector3 dir)
    {
    }

    public void RotateTowards(Vector3 dir)
    {
    }

    public void StopMovement()
    {
    }

    public void StopDirectMove()
    {
    }

    public bool IsPathObstructed(Vector3 from, Vector3 to, float radius, bool isAllObs)
    {
        return false;
    }
}
