using UnityEngine;

// Skeleton: finished under issue 5.
public class DroppedPickup : MonoEnhance
{
    public bool HasHidden { get; protected set; }

    public virtual void Awake()
    {
    }

    protected virtual void doWaitActive()
    {
    }

    public void SetPickupColor(Color cr)
    {
    }

    protected void SetPickupSpr(Sprite spr)
    {
    }

    public void DestroyPickup()
    {
    }
}
