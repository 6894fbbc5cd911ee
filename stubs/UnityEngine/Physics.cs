// Stand-in for Unity's trigger physics. Every frame, pairs of enabled colliders on active objects
// where at least one is a trigger and that overlap (spheres by distance, otherwise by bounds) send
// OnTriggerEnter to both objects when they start to overlap, and OnTriggerExit when they stop or
// one of them is disabled, deactivated or destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        internal static void Clear()
        {
            touching.Clear();
        }

        static bool usable(Collider c)
        {
            return !c.isDestroyed && c.enabled && !c.gameObject.isDestroyed && c.gameObject.activeInHierarchy;
        }

        internal static void Step()
        {
            List<Collider> all = new List<Collider>();
            List<Collider> triggers = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (null == (object)col || !col.enabled) continue;
                    all.Add(col);
                    if (col.isTrigger) triggers.Add(col);
                }
            }
            for (int i = 0; i < all.Count; i++) all[i].index = i;

            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider t in triggers)
            {
                Bounds tb = t.bounds;
                foreach (Collider o in all)
                {
                    if ((object)o == (object)t || (o.isTrigger && o.index < t.index)) continue;
                    if ((object)o.gameObject == (object)t.gameObject) continue;
                    Rigidbody rb = t.attachedRigidbody;
                    if (null != (object)rb && (object)rb == (object)o.attachedRigidbody) continue;
                    if (!overlap(t, tb, o)) continue;
                    Collider a = t.index < o.index ? t : o;
                    Collider b = t.index < o.index ? o : t;
                    long key = pairKey(a, b);
                    now.Add(key);
                    if (!touching.ContainsKey(key))
                    {
                        touching[key] = new KeyValuePair<Collider, Collider>(a, b);
                        entered.Add(touching[key]);
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in touching)
            {
                if (!now.Contains(pair.Key)) exited.Add(pair.Value);
            }
            foreach (KeyValuePair<Collider, Collider> pair in exited) touching.Remove(pairKey(pair.Key, pair.Value));
            foreach (KeyValuePair<Collider, Collider> pair in exited)
            {
                Engine.SendToObject(pair.Key.gameObject, "OnTriggerExit", pair.Value);
                Engine.SendToObject(pair.Value.gameObject, "OnTriggerExit", pair.Key);
            }
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                if (!usable(pair.Key) || !usable(pair.Value)) continue;
                Engine.SendToObject(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
                if (usable(pair.Key) && usable(pair.Value)) Engine.SendToObject(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
            }
        }

        static long pairKey(Collider a, Collider b)
        {
            long x = a.id, y = b.id;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static bool overlap(Collider a, Bounds ab, Collider b)
        {
            SphereCollider sa = a as SphereCollider;
            SphereCollider sb = b as SphereCollider;
            if (null != (object)sa && null != (object)sb)
            {
                float r = sa.worldRadius + sb.worldRadius;
                return (sa.bounds.center - sb.bounds.center).sqrMagnitude <= r * r;
            }
            return ab.Intersects(b.bounds);
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        bool m_IsTrigger;

        static long nextId;
        internal readonly long id = ++nextId;
        internal int index;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center = Vector3.zero;
        [SerializeField]
        float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = worldRadius;
                return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center = Vector3.zero;
        [SerializeField]
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>An axis-aligned box: the object's rotation is not applied.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(Mathf.Abs(m_Size.x * s.x), Mathf.Abs(m_Size.y * s.y), Mathf.Abs(m_Size.z * s.z));
                return new Bounds(transform.TransformPoint(m_Center), size);
            }
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        bool m_IsKinematic;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }
    }
}
