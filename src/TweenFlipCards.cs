using UnityEngine;

// Skeleton: finished under issue 6.
public class TweenFlipCards : MonoBehaviour
{
    public void ResetPlay()
    {
    }

    public void PlayPositive()
    {
    }

    public void PlayReverse(EventDelegate onFinished)
    {
    }
}
