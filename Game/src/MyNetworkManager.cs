/*
 * Runs callbacks queued from other threads on the main thread. AddAction appends under a static
 * lock, and Update, after ticking WwwDownloader, invokes and clears the whole queue under the same
 * lock.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyNetworkManager : MonoSingleton<MyNetworkManager>
{

    void Update()
    {
        WwwDownloader.instance.Update();
        if (actions_.Count > 0)
        {
            lock (lockFrame)
            {
                // Count is re-read on each pass, so an action queued from inside a running action
                // executes in this same frame.
                for (int i = 0; i < actions_.Count; i++)
                {
                    actions_[i]?.Invoke();
                }
                actions_.Clear();
            }
        }
    }

    public void Init()
    {
    }

    private List<System.Action> actions_ = new List<System.Action>();
    private static object lockFrame = new object();

    //开启跨线程方法调用任务
    public void AddAction(System.Action cb)
    {
        lock(lockFrame)
        {
            actions_.Add(cb);
        }
    }
}
