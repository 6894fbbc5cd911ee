// Stand-in for NGUI's tween base: while enabled, moves its factor from 0 to 1 (forward) or back
// to 0 (reverse) over its duration, writes the value through the subclass, then turns itself off
// and calls its finished delegates.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    protected float factor;
    protected Direction direction = Direction.Forward;
    float delayLeft;

    protected abstract void OnUpdate(float f);

    public void ResetToBeginning()
    {
        factor = Direction.Reverse == direction ? 1f : 0f;
        delayLeft = delay;
        OnUpdate(factor);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        direction = forward ? Direction.Forward : Direction.Reverse;
        enabled = true;
    }

    protected virtual void Update()
    {
        if (0f < delayLeft)
        {
            delayLeft -= Time.deltaTime;
            return;
        }
        float step = 0f < duration ? Time.deltaTime / duration : 1f;
        factor = Mathf.Clamp01(factor + (Direction.Reverse == direction ? -step : step));
        OnUpdate(factor);
        if ((Direction.Reverse == direction && 0f >= factor) || (Direction.Reverse != direction && 1f <= factor))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    /// <summary>Gets or adds the tween on the object and plays it forward from its current value.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (null == tween) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.direction = Direction.Forward;
        tween.factor = 0f;
        tween.delayLeft = 0f;
        tween.enabled = 0f < duration;
        return tween;
    }
}
