/*
 * Keeps one listener per event name and a queue of posted events: DispatchEvent only enqueues, and
 * nothing runs until OnTick delivers the queued events to their listeners in posting order. An
 * event whose name has no listener at tick time is dropped.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 事件参数
/// </summary>
public class EventBase
{
    public string eventName;
    public object eventValue;

    public EventBase(string eventName, object eventValue)
    {
        this.eventName = eventName;
        this.eventValue = eventValue;
    }
}

/// <summary>
/// 事件分发：收到的网络消息先放入队列，场景Update调用OnTick时分发
/// </summary>
public class EventDispatcher
{
    private static EventDispatcher instance;
    private readonly Dictionary<string, Action<EventBase>> listeners = new Dictionary<string, Action<EventBase>>();
    private readonly Queue<EventBase> events = new Queue<EventBase>();

    public static EventDispatcher Instance()
    {
        if (instance == null)
        {
            instance = new EventDispatcher();
        }
        return instance;
    }

    /// <summary>
    /// 注册事件，同名事件替换旧的监听
    /// </summary>
    public void RegistEventListener(string eventName, Action<EventBase> callback)
    {
        listeners[eventName] = callback;
    }

    public void DispatchEvent(string eventName, object eventValue)
    {
        events.Enqueue(new EventBase(eventName, eventValue));
    }

    public void OnTick()
    {
        // The queue is copied and cleared before any callback runs, so events posted from inside a
        // callback wait for the next OnTick.
        EventBase[] ticks = events.ToArray();
        events.Clear();
        foreach (EventBase eb in ticks)
        {
            Action<EventBase> callback;
            if (listeners.TryGetValue(eb.eventName, out callback))
            {
                callback(eb);
            }
        }
    }
}
