/*
 * Queues WWW requests and runs each request's callback once the request is done. Completion is
 * detected only by polling in Update, which the code using this class must call repeatedly. New
 * tasks wait in toAddTasks until the end of an Update call.
 */
using UnityEngine;
using System.Collections.Generic;

public class WwwDownloader
{
    private static WwwDownloader _instance;

    private Dictionary<int, Task> tasks = new Dictionary<int, Task>();
    private Dictionary<int, Task> toAddTasks = new Dictionary<int, Task>();
    private List<int> removeTasks = new List<int>();
    private int _incTaskId = 0;
    /// <summary>
    /// Lets Update return early once no tasks remain; AddTask sets it to true again.
    /// </summary>
    private bool hasTask = true;//空闲停止update

    public WwwDownloader()
    {
    }

    public static WwwDownloader instance{
        get
        {
            if(_instance == null)
            {
                _instance = new WwwDownloader();
            }
            return _instance;
        }
    }

    public void Update()
    {
        if (hasTask == false)
        {
            return;
        }
        removeTasks.Clear();
        // A callback may cancel tasks, so the loop walks a copy and skips those already cancelled.
        foreach (KeyValuePair<int, Task> kv in new Dictionary<int, Task>(tasks))
        {
            // Finished tasks get their callback during the scan and are removed from tasks
            // afterwards.
            if (kv.Value.www.isDone && tasks.ContainsKey(kv.Key))
            {
                removeTasks.Add(kv.Key);
                kv.Value.callback(kv.Key, kv.Value.www);
            }
        }
        for (int i = 0; i < removeTasks.Count; i++)
        {
            tasks.Remove(removeTasks[i]);
        }
        // Tasks queued by AddTask, including those queued from callbacks above, join here and are
        // first polled on the next Update.
        foreach (KeyValuePair<int, Task> kv in toAddTasks)
        {
            tasks[kv.Key] = kv.Value;
        }
        toAddTasks.Clear();
        hasTask = tasks.Count>0;
    }

    public int AddTask(string url, DownloadCallBack callBack)
    {
        int taskId = ++_incTaskId;
        Task task = new Task();
        task.www = new WWW(url);
        task.callback = callBack;
        toAddTasks.Add(taskId, task);
        hasTask = true;
        return taskId;
    }

    //取消
    public void CancelTask(int taskId)
    {
        // Cancelling disposes the request and drops it from whichever map holds it, so its
        // callback never runs; unknown ids are ignored.
        if (tasks.ContainsKey(taskId))
        {
            tasks[taskId].www.Dispose();
            tasks.Remove(taskId);
        }
        else if (toAddTasks.ContainsKey(taskId))
        {
            toAddTasks[taskId].www.Dispose();
            toAddTasks.Remove(taskId);
        }
    }

    public delegate void DownloadCallBack(int taskId, WWW result);

    private class Task
    {
        public WWW www;
        public DownloadCallBack callback;
    }
}
