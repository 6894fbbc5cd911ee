// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's sprite renderer or UI graphic.
using UnityEngine;
using UnityEngine.UI;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr) return sr.color.a;
            Graphic g = GetComponent<Graphic>();
            return null != g ? g.color.a : 1f;
        }
        set
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (null != sr)
            {
                Color c = sr.color;
                c.a = value;
                sr.color = c;
            }
            Graphic g = GetComponent<Graphic>();
            if (null != g)
            {
                Color c = g.color;
                c.a = value;
                g.color = c;
            }
        }
    }

    protected override void OnUpdate(float f)
    {
        value = Mathf.Lerp(from, to, f);
    }
}
