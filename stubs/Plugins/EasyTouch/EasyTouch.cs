// Stand-in for the EasyTouch plug-in: its static touch events, raised by the host. The picked
// object is the one whose (non-trigger) collider lies under the touch, the highest first.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        public delegate void GestureHandler(Gesture gesture);

        public static event GestureHandler On_SimpleTap;
        public static event GestureHandler On_DoubleTap;
        public static event GestureHandler On_DragStart;
        public static event GestureHandler On_Drag;
        public static event GestureHandler On_DragEnd;

        /// <summary>Not EasyTouch's: a tap at a screen point in pixels.</summary>
        public static void SimpleTap(Vector2 position)
        {
            raise(On_SimpleTap, position);
        }

        /// <summary>Not EasyTouch's: a drag through screen points in pixels.</summary>
        public static void DragThrough(Vector2[] positions)
        {
            if (0 == positions.Length) return;
            raise(On_DragStart, positions[0]);
            foreach (Vector2 p in positions) raise(On_Drag, p);
            raise(On_DragEnd, positions[positions.Length - 1]);
        }

        static void raise(GestureHandler handler, Vector2 position)
        {
            if (null == handler) return;
            Gesture gesture = new Gesture();
            gesture.position = position;
            gesture.pickedObject = pick(position);
            handler(gesture);
        }

        static GameObject pick(Vector2 position)
        {
            Camera cam = Camera.main;
            if (null == cam) return null;
            Vector3 ground = cam.ScreenToWorldPoint(new Vector3(position.x, position.y, cam.transform.position.y));
            GameObject best = null;
            float bestTop = float.NegativeInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                // Trigger zones (detection, influence, tutorial) are not pickable, as on Unity's Ignore Raycast layer.
                if (!c.enabled || c.isTrigger) continue;
                Bounds b = c.bounds;
                if (ground.x < b.min.x || ground.x > b.max.x || ground.z < b.min.z || ground.z > b.max.z) continue;
                if (b.max.y > bestTop)
                {
                    bestTop = b.max.y;
                    best = c.gameObject;
                }
            }
            return best;
        }
    }
}
