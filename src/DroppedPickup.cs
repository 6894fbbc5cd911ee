using UnityEngine;
using System.Collections;

/// <summary>
/// A pickup on the ground: hidden for WaitTime, then shown (its collider on, so a tap or a
/// detection trigger finds it) until it is taken or LifeTime runs out. Either way it is taken
/// once: HasHidden is set and the object goes.
/// </summary>
public class DroppedPickup : MonoEnhance
{
    [SerializeField]
    protected SpriteRenderer PickupSpr;
    [SerializeField]
    protected float WaitTime = 0.5f;
    [SerializeField]
    protected float LifeTime = 30f;

    protected Collider PickupCollider;

    public bool HasHidden { get; protected set; }

    public virtual void Awake()
    {
        PickupCollider = GetComponent<Collider>();
        HasHidden = false;
        showPickup(false);
    }

    protected IEnumerator Start()
    {
        yield return new WaitForSeconds(WaitTime);
        doWaitActive();
        yield return new WaitForSeconds(LifeTime);
        DestroyPickup();
    }

    // 等待出現
    protected virtual void doWaitActive()
    {
        showPickup(true);
    }

    public void SetPickupColor(Color cr)
    {
        if (null != PickupSpr)
        {
            PickupSpr.color = cr;
        }
    }

    protected void SetPickupSpr(Sprite spr)
    {
        if (null != PickupSpr)
        {
            PickupSpr.sprite = spr;
        }
    }

    public void DestroyPickup()
    {
        if (!HasHidden)
        {
            HasHidden = true;
            showPickup(false);
            Destroy(gameObject);
        }
    }

    protected void showPickup(bool isShow)
    {
        if (null != PickupSpr)
        {
            PickupSpr.enabled = isShow;
        }
        if (null != PickupCollider)
        {
            PickupCollider.enabled = isShow;
        }
    }
}
