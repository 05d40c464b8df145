using System;
using System.Collections.Generic;

/// <summary>
/// 事件控制器，按事件名保存监听
/// </summary>
public class EventController
{
    //事件名 -> 按注册顺序排列的监听
    private Dictionary<string, List<Delegate>> listeners_ = new Dictionary<string, List<Delegate>>();

    /// <summary>
    /// The same delegate registered twice under one name is kept once, so a single UnRegist
    /// removes it.
    /// </summary>
    public void Regist(string eventType, Delegate callback)
    {
        if (callback == null)
            return;
        List<Delegate> list;
        if (!listeners_.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            listeners_[eventType] = list;
        }
        if (!list.Contains(callback))
        {
            list.Add(callback);
        }
    }

    public void UnRegist(string eventType, Delegate callback)
    {
        List<Delegate> list;
        if (listeners_.TryGetValue(eventType, out list))
        {
            list.Remove(callback);
        }
    }

    public void Send(string eventType)
    {
        foreach (Delegate listener in GetListeners(eventType))
        {
            Action callback = listener as Action;
            if (callback != null && IsRegisted(eventType, listener))
                callback();
        }
    }

    public void Send<T>(string eventType, T arg)
    {
        foreach (Delegate listener in GetListeners(eventType))
        {
            Action<T> callback = listener as Action<T>;
            if (callback != null && IsRegisted(eventType, listener))
                callback(arg);
        }
    }

    public void Send<T, U>(string eventType, T arg0, U arg1)
    {
        foreach (Delegate listener in GetListeners(eventType))
        {
            Action<T, U> callback = listener as Action<T, U>;
            if (callback != null && IsRegisted(eventType, listener))
                callback(arg0, arg1);
        }
    }

    public void Send<T, U, V>(string eventType, T arg0, U arg1, V arg2)
    {
        foreach (Delegate listener in GetListeners(eventType))
        {
            Action<T, U, V> callback = listener as Action<T, U, V>;
            if (callback != null && IsRegisted(eventType, listener))
                callback(arg0, arg1, arg2);
        }
    }

    public void Send<T, U, V, W>(string eventType, T arg0, U arg1, V arg2, W arg3)
    {
        foreach (Delegate listener in GetListeners(eventType))
        {
            Action<T, U, V, W> callback = listener as Action<T, U, V, W>;
            if (callback != null && IsRegisted(eventType, listener))
                callback(arg0, arg1, arg2, arg3);
        }
    }

    /// <summary>
    /// A copy of the listeners at the start of a Send, so a listener may regist or unregist during
    /// it. One unregisted before its turn is skipped; one registed during the Send waits for the
    /// next.
    /// </summary>
    private Delegate[] GetListeners(string eventType)
    {
        List<Delegate> list;
        if (!listeners_.TryGetValue(eventType, out list))
            return new Delegate[0];
        return list.ToArray();
    }

    private bool IsRegisted(string eventType, Delegate listener)
    {
        List<Delegate> list;
        return listeners_.TryGetValue(eventType, out list) && list.Contains(listener);
    }
}
