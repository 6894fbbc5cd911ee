// Stand-in for NGUI's EventDelegate: a callback that a tween calls when it finishes.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (null != callback) callback();
    }

    /// <summary>Calls each delegate of the list once.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (null == list) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (null != del) del.Execute();
        }
    }
}
