using UnityEngine;

/// <summary>
/// Flips a card by tweening its width (local scale x) between 0 and its own size with a
/// TweenScale on the same object: PlayPositive turns it face up, PlayReverse turns it away.
/// </summary>
public class TweenFlipCards : MonoBehaviour
{
    protected const float FLIP_TIME = 0.3f;

    protected TweenScale tween;

    /// <summary>
    /// Made on first use, since a card on a hidden panel may not have woken yet.
    /// </summary>
    protected TweenScale Tween
    {
        get
        {
            if (null == tween)
            {
                Vector3 size = transform.localScale;
                tween = gameObject.AddComponent<TweenScale>();
                tween.enabled = false;
                tween.duration = FLIP_TIME;
                tween.from = new Vector3(0f, size.y, size.z);
                tween.to = size;
            }
            return tween;
        }
    }

    /// <summary>
    /// Stops the flip and lays the card edge-on, ready for PlayPositive.
    /// </summary>
    public void ResetPlay()
    {
        Tween.onFinished.Clear();
        Tween.Play(true);
        Tween.ResetToBeginning();
        Tween.enabled = false;
    }

    public void PlayPositive()
    {
        Tween.onFinished.Clear();
        Tween.PlayForward();
    }

    /// <summary>
    /// Flips the card back from where it is; onFinished is called once, when it is edge-on.
    /// </summary>
    public void PlayReverse(EventDelegate onFinished)
    {
        TweenScale ts = Tween;
        ts.onFinished.Clear();
        ts.onFinished.Add(new EventDelegate(delegate() {
            ts.onFinished.Clear();
            if (null != onFinished) onFinished.Execute();
        }));
        ts.PlayReverse();
    }
}
