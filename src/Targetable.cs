/*
 * Base for targetable Unity objects: damage, world-geometry and projectile flags, plus position
 * and rotation read through a transform cached in Awake.
 */
using UnityEngine;

public abstract class Targetable : MonoEnhance
{
    protected Transform cachedTransform;

    public bool bCanBeDamaged = false;
    public bool IsWorldGeometry = false;
    public bool IsProjectileTarget;

    public Vector3 Location
    {
        get { return cachedTransform.position; }
        set { cachedTransform.position = value; }
    }

    public Quaternion Rotation
    {
        get { return cachedTransform.rotation; }
    }

    /// <summary>
    /// Overrides must call base.Awake, because Location and Rotation read cachedTransform.
    /// </summary>
    public virtual void Awake()
    {
        cachedTransform = transform;
    }

    public abstract void Respawn();
}
