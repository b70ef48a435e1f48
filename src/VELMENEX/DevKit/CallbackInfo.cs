using System;
using System.Collections.Generic;
using VELMENEX.DevKit;

/// <summary>
/// Handlers of ad events: per EventType, an ordered list of actions. Kept in the global namespace,
/// unlike the rest of VELMENEX.DevKit: TJAds.cs names it bare without importing VELMENEX.DevKit
/// (and C# 9 has no global using); the adapters, which import VELMENEX.DevKit, find it here too.
/// </summary>
public class CallbackInfo
{
    private Dictionary<EventType, List<Action>> handlers = new Dictionary<EventType, List<Action>>();

    /// <summary>
    /// Appends another handler; it runs after the ones already there.
    /// </summary>
    public void Add(EventType type, Action action)
    {
        if (action == null)
        {
            return;
        }
        List<Action> list;
        if (!handlers.TryGetValue(type, out list))
        {
            list = new List<Action>();
            handlers[type] = list;
        }
        list.Add(action);
    }

    /// <summary>
    /// Replaces all handlers of that type with this one; null clears them.
    /// </summary>
    public void Set(EventType type, Action action)
    {
        var list = new List<Action>();
        if (action != null)
        {
            list.Add(action);
        }
        handlers[type] = list;
    }

    /// <summary>
    /// Runs that type's handlers in order, over a copy, so a handler may Set or Add on this same
    /// object while it runs; the changes apply from the next Run.
    /// </summary>
    public void Run(EventType type)
    {
        List<Action> list;
        if (!handlers.TryGetValue(type, out list))
        {
            return;
        }
        foreach (var action in list.ToArray())
        {
            action();
        }
    }

    /// <summary>
    /// A copy with new lists (same handlers), so later Add or Set on either side leaves the
    /// other alone.
    /// </summary>
    public CallbackInfo Clone()
    {
        var clone = new CallbackInfo();
        foreach (var pair in handlers)
        {
            clone.handlers[pair.Key] = new List<Action>(pair.Value);
        }
        return clone;
    }
}
