/*
 * Plays a short marker effect. DoMoveStart tints every sprite green and DoAttackStart tints them
 * red; both then call DoStart. DoStart rewinds every alpha and position tween and plays it
 * forward, so a repeated call restarts the effect.
 */
using UnityEngine;

public class HUDIndicator : MonoBehaviour {

    [SerializeField]
    protected SpriteRenderer[]          tsrs;
    [SerializeField]
    protected TweenAlpha[]              twas;
    [SerializeField]
    protected TweenPosition[]           twps;

    public void DoMoveStart()
    {
        foreach (SpriteRenderer sr in tsrs)
        {
            sr.color                    = Color.green;
        }

        DoStart();
    }

    public void DoAttackStart()
    {
        foreach (SpriteRenderer sr in tsrs)
        {
            sr.color                    = Color.red;
        }

        DoStart();
    }

    public void DoStart()
    {
        foreach (TweenAlpha twa in twas)
		{
            twa.ResetToBeginning();
            twa.PlayForward();
        }

		foreach (TweenPosition twp in twps)
        {
            twp.ResetToBeginning();
            twp.PlayForward();
        }
    }
}
