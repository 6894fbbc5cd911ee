// The host's building helpers: what Unity's editor would hold in scene and prefab files.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Make
{
    /// <summary>A new object under parent (or at the root), at (x, 0, z) local to the parent.</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (null != parent) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0f, z);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, float x = 0f, float z = 0f) where T : Component
    {
        return Obj(name, parent, x, z).AddComponent<T>();
    }

    /// <summary>Sets a serialised field, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        Engine.SetField(target, field, value);
    }

    /// <summary>A behaviour saved switched off (tweens wait to be played).</summary>
    public static T Off<T>(T behaviour) where T : Behaviour
    {
        behaviour.enabled = false;
        return behaviour;
    }

    public static Sprite Art(string name)
    {
        return Resources.Load<Sprite>(name);
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name, string art = null)
    {
        Image i = Add<Image>(name, parent);
        if (null != art) i.sprite = Art(art);
        return i;
    }

    public static Button Button(Transform parent, string name, UnityAction onClick = null)
    {
        Button b = Add<Button>(name, parent);
        if (null != onClick) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A bar: a slider whose fill image blinks through a tween (health, power, experience).</summary>
    public static Slider Bar(Transform parent, string name)
    {
        Slider s = Add<Slider>(name, parent);
        GameObject fill = Obj("Fill", s.transform);
        fill.AddComponent<Image>();
        Off(fill.AddComponent<TweenAlpha>());
        return s;
    }

    /// <summary>A trade or research card: a button that flips, with its images.</summary>
    public static T Card<T>(Transform parent, string name) where T : new()
    {
        Button b = Button(parent, name);
        T card = new T();
        Set(card, "TFC", b.gameObject.AddComponent<TweenFlipCards>());
        Set(card, "GO", b.gameObject);
        Set(card, "Btn", b);
        foreach (string f in new[] { "Reverse", "Icon", "Locked", "MaskGray" })
        {
            if (null != typeof(T).GetField(f)) Set(card, f, Image(b.transform, name + f));
        }
        return card;
    }

    /// <summary>The zone a hero occupies (barrack, base, stream) with its two influence bars.</summary>
    public static Trigger_DetectForces Influence(Transform parent, float radius)
    {
        GameObject go = Obj("Influence", parent);
        Trigger(go, radius);
        Trigger_DetectForces forces = go.AddComponent<Trigger_DetectForces>();
        for (int i = 0; i < 2; i++)
        {
            Slider s = Add<Slider>("Influence" + i, go.transform);
            Set(forces, "Influence" + i, s);
            Set(forces, "InfluenceImage" + i, s.gameObject.AddComponent<Image>());
        }
        return forces;
    }

    public static SphereCollider Trigger(GameObject go, float radius)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = true;
        return c;
    }

    public static SpriteRenderer Sprite(Transform parent, string name)
    {
        return Add<SpriteRenderer>(name, parent);
    }

    public static GameObject Prefab(Func<GameObject> build)
    {
        return Engine.BuildPrefab(build);
    }
}
