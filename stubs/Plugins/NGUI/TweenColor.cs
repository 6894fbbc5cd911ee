// Stand-in for NGUI's TweenColor: tweens the colour of the object's sprite renderer or UI graphic.
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr) return sr.color;
            Graphic g = GetComponent<Graphic>();
            return null != g ? g.color : Color.white;
        }
        set
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr) sr.color = value;
            Graphic g = GetComponent<Graphic>();
            if (null != g) g.color = value;
        }
    }

    protected override void OnUpdate(float f)
    {
        value = Color.Lerp(from, to, f);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        tween.from = tween.value;
        tween.to = color;
        if (0f >= duration) tween.value = color;
        return tween;
    }
}
