// Stand-in for EasyTouch's Gesture: where the touch is, in screen pixels, and what it picked.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public Vector2 position;
        public GameObject pickedObject;
    }
}
