using UnityEngine;

// Skeleton: finished under issue 5.
public class DroppedPickup : MonoEnhance
{
    [SerializeField]
    protected SpriteRenderer PickupSpr;
    [SerializeField]
    protected float WaitTime = 0.5f;
    [SerializeField]
    protected float LifeTime = 30f;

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
