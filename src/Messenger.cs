/*
 * Routes named events to callbacks through one static table keyed by event name. The three static
 * classes for zero, one and two arguments all add to and read from that same table, so one event
 * name is bound to a single callback signature. Listeners must be added before a broadcast,
 * because broadcasts default to REQUIRE_LISTENER and then throw when none are registered.
 * RemoveAllListener empties the table for every arity.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER = 0,
    REQUIRE_LISTENER = 1,
}

/// <summary>
/// Named events with zero, one or two arguments; all arities share one table.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// Holds one multicast delegate per event name, whose type is set by the first handler added.
    /// </summary>
    internal static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    internal static void addListener(string eventType, Delegate handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        // Delegate.Combine with a null current returns the handler itself, so the first
        // registration needs no special case; combining a handler of another delegate type throws
        // ArgumentException.
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    /// <summary>
    /// The listeners of the event, or null; with REQUIRE_LISTENER a missing listener throws.
    /// </summary>
    internal static Delegate listeners(string eventType, MessengerMode mode)
    {
        Delegate current;
        // A key stored with a null value counts the same as a missing key.
        if (!eventTable.TryGetValue(eventType, out current) || null == current)
        {
            if (MessengerMode.REQUIRE_LISTENER == mode)
            {
                throw new InvalidOperationException("Broadcasting message " + eventType + " but no listener found.");
            }
            return null;
        }
        return current;
    }

    public static void AddListener(string eventType, Callback handler)
    {
        addListener(eventType, handler);
    }

    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        // The cast throws InvalidCastException if this event's listeners were added through a
        // Messenger of another arity.
        Callback callback = (Callback)listeners(eventType, mode);
        if (null != callback)
        {
            callback();
        }
    }

    /// <summary>
    /// Removes the listeners of every event, whatever their arguments.
    /// </summary>
    public static void RemoveAllListener()
    {
        eventTable.Clear();
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Callback<T> handler)
    {
        Messenger.addListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        Callback<T> callback = (Callback<T>)Messenger.listeners(eventType, mode);
        if (null != callback)
        {
            callback(arg1);
        }
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        Messenger.addListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
    {
        Callback<T, U> callback = (Callback<T, U>)Messenger.listeners(eventType, mode);
        if (null != callback)
        {
            callback(arg1, arg2);
        }
    }
}
