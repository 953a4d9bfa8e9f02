using System.Collections.Generic;
using UnityEngine;

public class EventDispatcher
{
    private static Dictionary<string, List<System.Action<IEvent>>> eventPools 
        = new Dictionary<string, List<System.Action<IEvent>>>();

    public static void AddEventListener(string eventType, System.Action<IEvent> callback)
    {
        if (!eventPools.ContainsKey(eventType))
        {
            eventPools.Add(eventType, new List<System.Action<IEvent>>());
        }
        // Duplicates are allowed, so a callback added twice runs twice; each Remove takes out one
        // copy.
        eventPools[eventType].Add(callback);
    }

    public static void RemoveEventListener(string eventType, System.Action<IEvent> callback)
    {
        if (eventPools.ContainsKey(eventType))
        {
            eventPools[eventType].Remove(callback);
        }
    }

    /// <summary>
    /// 分发事件
    /// </summary>
    public static void DispatchEvent(string eventType, IEvent baseEvent)
    {
        if (eventPools.ContainsKey(eventType))
        {
            // A copy is walked, so a listener removed during dispatch does not make the next one
            // skipped; a listener added during dispatch runs from the next call.
            var listeners = eventPools[eventType].ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                listeners[i].Invoke(baseEvent);
            }
        }
    }

}
