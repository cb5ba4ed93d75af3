using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands each tracked event to the listeners subscribed to its type. A PostUpdate event goes out
/// every frame once all Updates have run.
/// </summary>
public class EventTracker : SingletonBehavior<EventTracker>
{
    // Filled here rather than in Awake so listeners can subscribe whatever the wake order.
    private Dictionary<GameEventType, List<EventListener>> listeners = new Dictionary<GameEventType, List<EventListener>>();

    public void Subscribe(EventListener listener, GameEventType type)
    {
        if (!listeners.ContainsKey(type))
        {
            listeners[type] = new List<EventListener>();
        }
        listeners[type].Add(listener);
    }

    public void Track(GameEvent e)
    {
        List<EventListener> list;
        if (listeners.TryGetValue(e.type, out list))
        {
            // A copy, so a listener may subscribe while it is being notified.
            foreach (EventListener listener in list.ToArray())
            {
                listener.Notify(e);
            }
        }
    }

    void LateUpdate()
    {
        Track(new GameEvent(GameEventType.PostUpdate));
    }
}
