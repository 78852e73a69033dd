using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// 计时器
/// </summary>
public class HTimer
{
    public delegate void EventHandler();

    public event EventHandler tick;

    /// <summary>
    /// Update advances time only while this is true; it clears itself on firing so the timer fires
    /// once.
    /// </summary>
    private bool isTicking; //是否计时

    private float currentTime; //当前时间

    private float intervalTime; //循环时间

    private float triggerTime; //触发时间

    public bool isEnd = false; //计时是否结束

    private bool isRestart = false;// 中断清空重刷

    public HTimer(float second)
    {
        currentTime = 0;
        triggerTime = second;
    }
    public HTimer()
    {
        isEnd = false;    //计时是否结束
    }

    public void Start()
    {
        isTicking = true;
    }


    public void Update(float deltaTime)
    {
        if (isTicking)
        {
            currentTime += deltaTime;
            if (currentTime > triggerTime)
            {
                isTicking = false;
                // Throws if no handler is subscribed to tick.
                tick();
            }
        }
    }

    public void Stop()
    {
        isTicking = false;
    }

    public void Continue()
    {
        isTicking = true;
    }

    public void Restart()
    {
        isTicking = true;
        currentTime = 0;
    }

    public void ResetTriggerTime(float second)
    {
        triggerTime = second;
    }

    /// <summary>
    /// 计时
    /// </summary>
    /// <param name="time">秒数</param>
    public void Timing(int time)
    {
        currentTime = time;
        // Counts down on a background thread, one second per step; tick is posted back to the
        // calling thread's context, the engine's main thread, where engine calls are allowed.
        SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        Thread tr = new Thread(() =>
        {
            // Loop runs while time is above 0, so time 3 fires after about 3 seconds.
            while (currentTime > 0)
            {
                // isRestart is never set in this class, so the threads are never cut short here.
                if (isRestart)
                    return;
                currentTime -= 1;
                Thread.Sleep(1000);
            }
            isEnd = true;
            context.Post(state => tick(), null);
        });
        tr.Start();
    }

    /// <summary>
    /// 计时回调1秒刷新
    /// </summary>
    public void Timing_t(int time, Action _end)
    {
        SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        Thread tr = new Thread(() =>
        {
            while (time > 0)
            {
                if (isRestart)
                    return;
                time -= 1;
                Thread.Sleep(1000);
            }
            isEnd = true;
            context.Post(state => _end(), null);
        });
        tr.Start();
    }
    /// <summary>
    /// 计时
    /// </summary>
    /// <param name="time">秒数</param>
    public void RestartTiming(int time)
    {
        currentTime = time;
    }

    #region 异步计时

    /// <summary>
    /// 下一帧回调
    /// </summary>
    /// <param name="tick"></param>
    /// <returns></returns>
    public static IEnumerator FrameNext(Action tick)
    {
        // Waiting zero seconds resumes on a later frame, so tick runs after the current frame.
        yield return new WaitForSeconds(0);
        tick();
    }
    /// <summary>
    /// 计时器
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="_tick">回调函数</param>
    public static IEnumerator Timing(float time, Action _tick)
    {
        yield return new WaitForSeconds(time);
        _tick();
    }

    public static IEnumerator Timing(float _time, Action _tick, Func<bool> _endCondition)
    {
        float n_time = 0;
        // Ends early when the condition turns true; the tick still runs either way.
        while (n_time < _time && !_endCondition())
        {
            n_time += Time.deltaTime;
            yield return new WaitForSeconds(0);
        }
        _tick();
    }

    /// <summary>
    /// 内部计时器(会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTiming(float _time, Action _tick)
    {

        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }

    }
    /// <summary>
    /// 内部计时器(会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTimingPa(float _time, Action<float> _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// 内部计时器(会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTimingPa(float _time, Action<float> _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
        _end();
    }

    /// <summary>
    /// 内部计时器(会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTiming(float _time, Action _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();

    }


    /// <summary>
    /// 条件成立执行
    /// </summary>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTiming(Action _tick, Func<bool> _endCondition)
    {
        while (_endCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
    }

    /// <summary>
    /// 条件成立执行(回调)
    /// </summary>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTiming(Action _tick, Func<bool> _endCondition, Action _end)
    {
        while (_endCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }


    /// <summary>
    /// 内部计时器(会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator InTiming(float _time, Action _tick, Func<bool> _endCondition, Action _end)
    {
        float n_time = 0;
        // Keeps running past _time for as long as the condition holds, and at least until _time
        // elapses.
        while (n_time < _time || _endCondition())
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }

    /// <summary>
    /// 间隔计时器(不会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();

        }

    }

    /// <summary>
    /// 间隔计时器(不会刷新式回调)
    /// </summary>
    /// <param name="_intervalTime"></param>
    /// <param name="_tick"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick, Func<bool> _end)
    {
        float n_time = 0;
        // Despite its name, _end is a keep-running condition: the loop stops when it returns
        // false.
        while (_end())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();

        }
    }

    /// <summary>
    /// 间隔计时器(不会刷新式回调)
    /// </summary>
    /// <param name="_intervalTime"></param>
    /// <param name="_tick"></param>
    /// <param name="_end"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick, Func<bool> _end, Action end)
    {
        float n_time = 0;
        while (_end())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();

        }
        end();

    }

    /// <summary>
    /// 刷新计时器
    /// </summary>
    /// <param name="_tick"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static IEnumerator FrameTiming(Action<float> _tick, Func<bool> _end)
    {
        float n_time = 0;
        while (_end())
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);

        }
    }

    /// <summary>
    /// 间隔计时器(不会刷新式回调)
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();

        }
        _end();
    }

    /// <summary>
    /// 间隔计时器(不会刷新式回调)
    /// </summary>
    /// <param name="_time">总时长</param>
    /// <param name="_intervalTime">间隔时间</param>
    /// <param name="_tick">回调函数(返回时间)</param>
    /// <param name="_end">结束回调</param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action<float> _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            // Passes remaining time: total 5, interval 1 gives 4, 3, 2, 1, 0.
            _tick(_time - n_time);
        }
        _end();
    }


    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick)
    {
        // Never finishes; stop it with StopCoroutine.
        while (true)
        {
            yield return new WaitForSeconds(_intervalTime);
            _tick();

        }
    }

    #endregion
}
