/*
 * Event carrying a sender whose type returns one static name shared by all instances.
 */
using UnityEngine;

public class BaseEvent : IEvent
{
    public static string EVENT_NAME;

    public string type
    {
        get
        {
            return EVENT_NAME;
        }
    }

    public Object sender
    {
        get;
        set;
    }
}
