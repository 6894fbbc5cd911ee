// Stand-in for NGUI's TweenOrthoSize: tweens the orthographic size of the object's camera.
using UnityEngine;

public class TweenOrthoSize : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { return GetComponent<Camera>().orthographicSize; }
        set { GetComponent<Camera>().orthographicSize = value; }
    }

    protected override void OnUpdate(float f)
    {
        value = Mathf.Lerp(from, to, f);
    }

    public static TweenOrthoSize Begin(GameObject go, float duration, float to)
    {
        TweenOrthoSize tween = Begin<TweenOrthoSize>(go, duration);
        tween.from = tween.value;
        tween.to = to;
        if (0f >= duration) tween.value = to;
        return tween;
    }
}
