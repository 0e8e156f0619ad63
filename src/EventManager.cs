using System.Collections.Generic;

/// <summary>
/// A global name-to-handler hub. Handlers are called in the order they registered, and registering
/// the same handler twice makes it run twice.
/// </summary>
public static class EventManager
{
    public delegate void EventHandler (params object[] args);

    private static Dictionary<string, List<EventHandler>> events = new Dictionary<string, List<EventHandler>>();

    public static void CreateEvent (string eventName)
    {
        if (events.ContainsKey (eventName))
        {
            return;
        }

        List<EventHandler> eventContainer = new List<EventHandler>();

        events.Add(eventName, eventContainer);
    }

    public static void Register (string eventName, EventHandler callback)
    {
        if (!events.ContainsKey(eventName))
        {
            CreateEvent(eventName);
        }

        events[eventName].Add(callback);
    }

    public static void Deregister (string eventName, EventHandler callback)
    {
        if (!events.ContainsKey(eventName))
        {
            return;
        }
        
        // Removes one registration of the handler; the event entry is dropped when no handlers
        // remain.
        events[eventName].Remove(callback);

        //clean up since the last one might do the deed
        if (events[eventName].Count == 0)
        {
            events.Remove(eventName);
        }
    }

    /// <summary>
    /// Pushing an event nobody listens to creates an empty entry and calls nothing.
    /// </summary>
    public static void Push (string eventName, params object[] args)
    {
        if (!events.ContainsKey(eventName))
        {
            CreateEvent(eventName);
        }

        List<EventHandler> callbacks = new List<EventHandler>(events[eventName]);

        // A handler that registers or deregisters during a push changes the stored list, not this
        // copy, so the push calls the handlers present when it began.
        foreach (EventHandler callback in callbacks)
        {
            callback(args);
        }
    }
}
