using UnityEngine;

/// <summary>
/// Moves its object over the ground (x and z; the height stays) toward a requested point, or
/// along a requested direction, at ModifiedMaxSpeed, one step each physics tick.
/// </summary>
public class BaseMoveComponent : MonoBehaviour
{
    public float MaxSpeed = 2f;
    public float SpeedModifier = 1f;

    protected bool hasDestination;
    protected Vector3 destination;
    protected Vector3 moveDirection;

    public float ModifiedMaxSpeed { get { return MaxSpeed * SpeedModifier; } }
    public Vector3 Velocity { get; protected set; }

    /// <summary>
    /// isForce puts the object there at once.
    /// </summary>
    public void RequestDirectMove(Vector3 dest, bool isForce)
    {
        if (isForce)
        {
            dest.y = transform.position.y;
            transform.position = dest;
            StopDirectMove();
            return;
        }
        destination = dest;
        hasDestination = true;
    }

    public void MoveTowards(Vector3 dir)
    {
        dir.y = 0f;
        moveDirection = dir.normalized;
    }

    public void RotateTowards(Vector3 dir)
    {
        dir.y = 0f;
        if (!dir.IsZero()) transform.rotation = Quaternion.LookRotation(dir);
    }

    public void StopMovement()
    {
        moveDirection = Vector3.zero;
        Velocity = Vector3.zero;
    }

    public void StopDirectMove()
    {
        hasDestination = false;
        Velocity = Vector3.zero;
    }

    protected virtual void FixedUpdate()
    {
        Vector3 pos = transform.position;
        float maxStep = ModifiedMaxSpeed * Time.fixedDeltaTime;
        Vector3 step = Vector3.zero;

        if (hasDestination)
        {
            Vector3 toDest = destination - pos;
            toDest.y = 0f;
            float dist = toDest.magnitude;
            if (dist <= maxStep)
            {
                step = toDest;
                hasDestination = false;
            }
            else
            {
                step = toDest / dist * maxStep;
            }
        }
        else
        {
            step = moveDirection * maxStep;
        }

        Velocity = step / Time.fixedDeltaTime;
        transform.position = pos + step;
    }

    /// <summary>
    /// True when a body of the radius going straight from one point to the other (on the ground)
    /// would touch world geometry (the colliders of Targetables marked IsWorldGeometry) or, with
    /// isAllObs, the solid (not trigger) collider of any other Targetable, such as a unit or a
    /// barrack. Colliders of no Targetable, like the floor, never obstruct.
    /// </summary>
    public bool IsPathObstructed(Vector3 from, Vector3 to, float radius, bool isAllObs)
    {
        foreach (Collider col in FindObjectsOfType<Collider>())
        {
            Targetable tar = col.GetComponent<Targetable>();
            if (!col.enabled || null == tar || col.gameObject == gameObject) continue;
            if (!tar.IsWorldGeometry && !(isAllObs && !col.isTrigger)) continue;

            if (segmentTouches(from, to, radius, col)) return true;
        }
        return false;
    }

    protected static bool segmentTouches(Vector3 from, Vector3 to, float radius, Collider col)
    {
        Bounds b = col.bounds;
        if (col is SphereCollider)
        {
            // Nearest point of the segment to the centre, on the ground.
            Vector3 seg = to - from;
            seg.y = 0f;
            Vector3 toCenter = b.center - from;
            toCenter.y = 0f;
            float len2 = seg.sqrMagnitude;
            float t = (0f < len2) ? Mathf.Clamp01(Vector3.Dot(toCenter, seg) / len2) : 0f;
            float reach = b.extents.x + radius;
            return (toCenter - seg * t).sqrMagnitude <= reach * reach;
        }

        // Slab test against the box grown by the radius, on x and z.
        float tMin = 0f, tMax = 1f;
        for (int axis = 0; axis < 2; axis++)
        {
            float p = (0 == axis) ? from.x : from.z;
            float d = (0 == axis) ? to.x - from.x : to.z - from.z;
            float lo = ((0 == axis) ? b.min.x : b.min.z) - radius;
            float hi = ((0 == axis) ? b.max.x : b.max.z) + radius;
            if (Mathf.Abs(d) < 1e-6f)
            {
                if (p < lo || p > hi) return false;
                continue;
            }
            float t1 = (lo - p) / d, t2 = (hi - p) / d;
            tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
            tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            if (tMin > tMax) return false;
        }
        return true;
    }
}
