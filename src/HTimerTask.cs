using UnityEngine;
using System;
using System.Timers;

/// <summary>
/// Wraps System.Timers.Timer, whose Elapsed runs on a thread-pool thread, so callbacks must not
/// touch Unity objects.
/// </summary>
public class TaskTimer : IDisposable
{


    private Timer timer;

    private Action timerTask;
    private Action<float> timerTick;
    private bool isLoop;//是否循环
    private float totalMillisecond;//总时间
    private float currentTotalMillisecond;
    private float tickSecond;
    public TaskTimer(float second, Action timerTask)
    {
        // The value is multiplied by 1000 to give the timer interval in milliseconds.
        timer = new Timer(second * 1000);
        timer.Elapsed += TimeOutEvent;
        this.timerTask = timerTask;
        // AutoReset is off, so the task fires once even when it runs longer than the interval.
        IsLoop = false;
    }

    public TaskTimer(float millisecond, float tickSecond, Action timerTask, Action<float> timerTick)
    {
        timer = new Timer(tickSecond * 1000);
        timer.Elapsed += TimeTickEvent;
        this.timerTask = timerTask;
        this.timerTick = timerTick;
        this.totalMillisecond = millisecond;
        // Remaining milliseconds start at the total and drop by the tick, in milliseconds, each
        // tick.
        this.currentTotalMillisecond = totalMillisecond;
        this.tickSecond = tickSecond;
        IsLoop = true;
    }

    public bool IsLoop
    {
        get
        {
            return isLoop;
        }
        set
        {
            // Set through the property so the timer's AutoReset and the flag stay in step.
            timer.AutoReset = value;
            isLoop = value;
        }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Dispose()
    {
        timer.Stop();
        timer.Dispose();
    }

    /// <summary>
    /// 一次时间
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="eventArgs"></param>
    public void TimeOutEvent(object obj, ElapsedEventArgs eventArgs)
    {
        timerTask();
        Dispose();
    }

    /// <summary>
    /// 计时回调
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="eventArgs"></param>
    public void TimeTickEvent(object obj, ElapsedEventArgs eventArgs)
    {
        currentTotalMillisecond -= tickSecond * 1000;
        // Reports elapsed seconds: total 10000, tick 2 reports 2 first.
        timerTick((totalMillisecond - currentTotalMillisecond) / 1000);
        // Fires the end task once remaining reaches zero or below, then stops the timer.
        if (currentTotalMillisecond <= 0)
        {
            if (timerTask != null)
            {
                timerTask();
            }
            Dispose();
        }
    }

    /// <summary>
    /// 启动计时器
    /// </summary>
    public void Start()
    {
        timer.Start();
    }
}



public class HTimerTask
{
    private static HTimerTask instance;

    public static HTimerTask Instance
    {
        get
        {
            // Lazy creation is not locked, so first use from two threads can make two instances.
            if (instance == null)
            {
                instance = new HTimerTask();
            }
            return HTimerTask.instance;
        }
    }

    /// <summary>
    /// 间歇执行
    /// </summary>
    /// <param name="millisecond"></param>
    /// <param name="tickSecond"></param>
    /// <param name="timerTick"></param>
    /// <returns></returns>
    public TaskTimer InTiming(float millisecond, float tickSecond, Action<float> timerTick)
    {
        // No end task is passed, so TimeTickEvent skips it and only disposes.
        TaskTimer taskTimer = new TaskTimer(millisecond, tickSecond, null, timerTick);
        return taskTimer;
    }

    /// <summary>
    /// 间隔执行(带结束回调)
    /// </summary>
    /// <param name="millisecond"></param>
    /// <param name="tickSecond"></param>
    /// <param name="timerTick"></param>
    /// <returns></returns>
    public TaskTimer InTiming(float millisecond, float tickSecond, Action<float> timerTick, Action onEnd)
    {
        TaskTimer taskTimer = new TaskTimer(millisecond, tickSecond, onEnd, timerTick);
        return taskTimer;
    }
}
