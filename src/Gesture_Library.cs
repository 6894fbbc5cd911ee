using UnityEngine;

// Skeleton: finished under issue 6.
public class Gesture_Library : Singleton<Gesture_Library>
{
    public void LoadLibrary()
    {
    }
}
