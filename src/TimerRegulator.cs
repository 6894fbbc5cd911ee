using UnityEngine;

/// <summary>
/// Ready a given number of times per second: IsReady is true once a period has passed, then the
/// period starts again.
/// </summary>
public class TimerRegulator
{
    protected float period;
    protected float nextTime;

    public TimerRegulator(int timesPerSecond)
    {
        period = 1f / timesPerSecond;
        Reset();
    }

    public bool IsReady()
    {
        if (Time.time < nextTime)
        {
            return false;
        }
        nextTime = Time.time + period;
        return true;
    }

    public void Reset()
    {
        Reset(period);
    }

    /// <summary>
    /// Ready after t seconds.
    /// </summary>
    public void Reset(float t)
    {
        nextTime = Time.time + t;
    }

    public void SetReady()
    {
        nextTime = Time.time;
    }
}
