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

        // A collider's place this step, worked out once.
        struct Shape
        {
            internal Collider collider;
            internal Bounds bounds;
            internal Rigidbody body;
            internal float radius;
        }

        /// <summary>
        /// Unlike Unity, this sends trigger messages even when neither collider has a Rigidbody,
        /// and it never sends OnTriggerStay.
        /// </summary>
        internal static void Step()
        {
            List<Shape> all = new List<Shape>();
            List<int> triggers = new List<int>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (null == (object)col || !col.enabled) continue;
                    Shape shape = new Shape();
                    shape.collider = col;
                    shape.bounds = col.bounds;
                    shape.body = col.attachedRigidbody;
                    SphereCollider sphere = col as SphereCollider;
                    shape.radius = null == (object)sphere ? -1f : sphere.worldRadius;
                    if (col.isTrigger) triggers.Add(all.Count);
                    all.Add(shape);
                }
            }

            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            foreach (int ti in triggers)
            {
                Shape t = all[ti];
                for (int oi = 0; oi < all.Count; oi++)
                {
                    Shape o = all[oi];
                    if (oi == ti || (o.collider.isTrigger && oi < ti)) continue;
                    if ((object)o.collider.gameObject == (object)t.collider.gameObject) continue;
                    if (null != (object)t.body && (object)t.body == (object)o.body) continue;
                    if (!overlap(t, o)) continue;
                    Collider a = ti < oi ? t.collider : o.collider;
                    Collider b = ti < oi ? o.collider : t.collider;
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

        static bool overlap(Shape a, Shape b)
        {
            if (0f <= a.radius && 0f <= b.radius)
            {
                float r = a.radius + b.radius;
                return (a.bounds.center - b.bounds.center).sqrMagnitude <= r * r;
            }
            return a.bounds.Intersects(b.bounds);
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

        /// <summary>
        /// A collider with no bounds of its own gives a zero-size box at its position here, whereas
        /// Unity's bounds cover the collider's shape.
        /// </summary>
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

    /// <summary>
    /// Nothing here moves a Rigidbody, so there is no gravity or velocity as in Unity.
    /// </summary>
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
