using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// MonoBehaviour with delayed actions for coroutines.
/// </summary>
public class MonoEnhance : MonoBehaviour
{
    /// <summary>
    /// Waits dTime seconds, then runs the action.
    /// </summary>
    protected IEnumerator doDelayAction(float dTime, Action action)
    {
        yield return new WaitForSeconds(dTime);
        action();
    }

    /// <summary>
    /// Waits, runs the first action, waits again, then runs the second.
    /// </summary>
    protected IEnumerator doDelayAction(float dTime, Action first, Action second)
    {
        yield return new WaitForSeconds(dTime);
        first();
        yield return new WaitForSeconds(dTime);
        second();
    }
}
