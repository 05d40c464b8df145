/*
 * Static entry point for the game's string-keyed events. Every Regist, UnRegist and Send overload
 * forwards its arguments unchanged to one shared EventController, so any code can publish or
 * listen without holding a reference to another object. Overloads cover handlers with zero to four
 * typed arguments.
 */
using System;
using UnityEngine;

public class EventManager
{
    /// <summary>
    /// The single controller shared by every caller; it is created with the class and never
    /// replaced, so registrations made anywhere are visible to every Send.
    /// </summary>
    static EventController _eventCtrl = new EventController();

    public static void Regist(string eventType, Action callback)
    {
        _eventCtrl.Regist(eventType, callback);
    }

    public static void Regist<T>(string eventType, Action<T> callback)
    {
        _eventCtrl.Regist(eventType, callback);
    }

    public static void Regist<T, U>(string eventType, Action<T, U> callback)
    {
        _eventCtrl.Regist(eventType, callback);
    }

    public static void Regist<T, U, V>(string eventType, Action<T, U, V> callback)
    {
        _eventCtrl.Regist(eventType, callback);
    }

    public static void Regist<T, U, V, W>(string eventType, Action<T, U, V, W> callback)
    {
        _eventCtrl.Regist(eventType, callback);
    }

    public static void UnRegist(string eventType, Action callback)
    {
        _eventCtrl.UnRegist(eventType, callback);
    }

    public static void UnRegist<T>(string eventType, Action<T> callback)
    {
        _eventCtrl.UnRegist(eventType, callback);
    }

    public static void UnRegist<T, U>(string eventType, Action<T, U> callback)
    {
        _eventCtrl.UnRegist(eventType, callback);
    }

    public static void UnRegist<T, U, V>(string eventType, Action<T, U, V> callback)
    {
        _eventCtrl.UnRegist(eventType, callback);
    }

    public static void UnRegist<T, U, V, W>(string eventType, Action<T, U, V, W> callback)
    {
        _eventCtrl.UnRegist(eventType, callback);
    }

    public static void Send(string eventType)
    {
        _eventCtrl.Send(eventType);
    }

    public static void Send<T>(string eventType, T arg)
    {
        _eventCtrl.Send(eventType, arg);
    }
    public static void Send<T, U>(string eventType, T arg0, U arg1)
    {
        _eventCtrl.Send(eventType, arg0, arg1);
    }
    public static void Send<T, U, V>(string eventType, T arg0, U arg1, V arg2)
    {
        _eventCtrl.Send(eventType, arg0, arg1, arg2);
    }
    public static void Send<T, U, V, W>(string eventType, T arg0, U arg1, V arg2, W arg3)
    {
        _eventCtrl.Send(eventType, arg0, arg1, arg2, arg3);
    }
}
