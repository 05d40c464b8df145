using UnityEngine;
using System;
/// <summary>
/// 定时器
/// </summary>
public class Timer
{
	private float deltaTime_;
	private Action callBack_;
	//下次调用时间
	private float timeCall_;
	private float curTime_;

	//是否是自动释放
	private bool isAutoRelease_ = false;

	/// <summary>
	/// 定时器构造函数
	/// </summary>
	/// <param name="deltaTime">需要调用的间隔时间</param>
	/// <param name="callBack">定时器回调函数</param>
	/// <param name="imediately">是否需要立即执行</param>
	/// <param name="autoRelease">是否是自动释放</param>
	public Timer(float deltaTime, Action callBack, bool imediately, bool autoRelease)
	{
		this.deltaTime_ = deltaTime;
		this.callBack_ = callBack;
		curTime_ = 0.0f;
		isAutoRelease_ = autoRelease;
		// With imediately set, the first callback fires on the first tick, because curTime_ is at
		// least 0.
		timeCall_ = imediately ? 0 : deltaTime;
	}

	/// <summary>
	/// 每帧更新
	/// </summary>
	public bool FixedUpdate()
	{
		// Counts fixed-step time only, so the timer follows the physics step rather than the frame
		// rate.
		curTime_ += Time.fixedDeltaTime;
		if (curTime_ >= timeCall_)
		{
			// Scheduled from the previous due time, not the current time. A 1s timer with 0.02s
			// steps fires at 1.0, 2.0 and so on without drift, and fires at most once per tick.
			timeCall_ += deltaTime_;
			//执行定时器的回调方法
			callBack_();
			//如果是自动释放的定时器则返回true
			return isAutoRelease_;
		}
		return false;
	}

	/// <summary>
	/// 重启定时器
	/// </summary>
	public void Restart()
	{
		curTime_ = 0.0f;
		// Restart always waits a full interval, even if the timer was created to fire immediately.
		timeCall_ = deltaTime_;
	}

	/// <summary>
	/// 设置定时器间隔时间
	/// </summary>
	/// <param name="deltaTime">设置间隔时间</param>
	public void SetDeltaTime(float deltaTime)
	{
		this.deltaTime_ = deltaTime;
	}
}
