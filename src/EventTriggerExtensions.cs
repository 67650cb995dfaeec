using System;
using UnityEngine.EventSystems;

public static class EventTriggerExtensions
{
    /// <summary>
    /// Adds an entry for the event type that calls the action.
    /// </summary>
    public static void AddListener(this EventTrigger trigger, EventTriggerType type, Action action)
    {
        var entry = new EventTrigger.Entry { eventID = type, callback = new EventTrigger.TriggerEvent() };
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }
}
