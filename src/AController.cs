/*
 * Gives a controller its cached transform, its optional AudioSource and an AI pause flag. The flag
 * is set in Awake, cleared by Respawn and set again by Despawned. The Location setter and Rotation
 * use the cached transform, so they need Awake to have run.
 */
using UnityEngine;

public class AController : MonoEnhance
{
    protected Transform cachedTransform;
    protected AudioSource AudioSourceComponent;

    [SerializeField]
    protected bool isAIContrll;
    public bool IsLocalControll
    {
        get { return !isAIContrll; }
    }

    public bool IsPauseAI
    {
        get;
        set;
    }
    public Vector3 Location
    {
        get { return (null!=cachedTransform) ? cachedTransform.position : transform.position; }
        set { cachedTransform.position = value; }
    }
    public Quaternion Rotation
    {
        get { return cachedTransform.rotation; }
    }

    public virtual void Awake()
    {
        AudioSourceComponent = GetComponent<AudioSource>();
        cachedTransform = transform;
        IsPauseAI = true;
    }
    public virtual void Respawn()
    {
        IsPauseAI = false;
    }
    public virtual void Despawned()
    {
        IsPauseAI = true;
    }

    /// <summary>
    /// Plays through the controller's own source if it has one; otherwise Unity creates a temporary
    /// source at Location.
    /// </summary>
    public void PlayAudio(AudioClip clip, float volumeScale)
    {
        if (null != AudioSourceComponent)
        {
            AudioSourceComponent.PlayOneShot(clip, volumeScale);
        }
        else
        {
            AudioSource.PlayClipAtPoint(clip, Location, volumeScale);
        }
    }
}
