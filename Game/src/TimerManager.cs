using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 计时器管理器
/// </summary>
public class TimerManager : MonoSingleton<TimerManager>
{
    //定时器列表
    private List<Timer> timers_ = new List<Timer>();

    /// <summary>
    /// 每帧对定时器中的所有的定时器列表中的定时器进行每帧更新
    /// </summary>
    private void FixedUpdate()
    {
        if (timers_.Count <= 0) return;
        for (int i = 0; i < timers_.Count; i++)
        {
            // The timer is held here because its callback may remove it, or clear the list.
            Timer timer = timers_[i];
            if (timer.FixedUpdate())
            {
                // Removal shifts later items down, so i-- makes the next loop pass look at the
                // same index again. Count is re-read every pass, so timers added by a callback are
                // ticked in the same step.
                timers_.Remove(timer);
                i--;
            }
        }
    }

    /// <summary>
    /// 创建一个定时器
    /// </summary>
    /// <param name="deltaTime">定时的间隔时间</param>
    /// <param name="func">回调函数</param>
    /// <param name="immediately">是否立即执行</param>
    /// <param name="autoRelease">是否是自动释放</param>
    /// <returns></returns>
    public Timer AddTimer(float deltaTime, Action func, bool immediately = false, bool autoRelease = false)
    {
        Timer newTimer = new Timer(deltaTime, func, immediately, autoRelease);
        timers_.Add(newTimer);
        return newTimer;
    }

    /// <summary>
    /// 移除指定定时器
    /// </summary>
    /// <param name="timer">指定的定时器</param>
    public void RemoveTimer(Timer timer)
    {
        timers_.Remove(timer);
    }

    /// <summary>
    /// 清除当前所有定时器
    /// </summary>
    public void ClearTimer()
    {
        // Also drops one-shot timers that have not fired yet.
        timers_.Clear();
    }

	//自动释放的定时器,用于计时后执行方法
	public Timer SetTimeOut(float deltaTime, Action callBack)
	{
		// One-shot timer: first call after deltaTime, then it is removed.
		return AddTimer(deltaTime, callBack, false, true);
	}
}
