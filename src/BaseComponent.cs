/*
 * Gives a component a link to the AController it is attached to, set by AttachTo and cleared by
 * DeattachFrom; subclasses must supply their own Respawn.
 */
using UnityEngine;

public abstract class BaseComponent : MonoBehaviour
{
    public AController Controller
    {
        get;
        private set;
    }
    public abstract void Respawn();
    public virtual void AttachTo(AController thisCtl)
    {
        Controller = thisCtl;
    }
    public virtual void DeattachFrom()
    {
        Controller = null;
    }
}
