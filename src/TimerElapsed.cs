/// <summary>
/// A timer whose period is given in seconds.
/// </summary>
public class TimerElapsed : TimerRegulator
{
    public TimerElapsed(float seconds) : base(1)
    {
        period = seconds;
        Reset();
    }
}
