/*
 * Tests the timing helpers and object pools. HTimer is used as a manually updated tick timer, as a
 * background-thread countdown, and as coroutines run on game time. TaskTimer, built by HTimerTask,
 * repeats ticks toward a total, and BerryObjectPool hands out named HObjectPool instances.
 * Thread-based cases wait on ManualResetEventSlim with a timeout, and coroutine cases advance time
 * with EngineLoop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class TimerTests
{
    [Fact]
    public void TheTickTimerFiresOnceWhenItsTimeHasPassed()
    {
        HTimer timer = new HTimer(1f);
        int fired = 0;
        timer.tick += () => fired++;
        // An Update before Start does nothing, even with 2 seconds.
        timer.Update(2f);
        Assert.Equal(0, fired);
        timer.Start();
        timer.Update(0.6f);
        Assert.Equal(0, fired);
        timer.Stop();
        timer.Update(0.6f);
        timer.Continue();
        timer.Update(0.6f);
        timer.Update(5f);
        // fired is 1 after Continue and a 5-second Update, so the timer fires once per start
        // rather than once per trigger interval passed.
        Assert.Equal(1, fired);
        // After a Restart with a 0.1 trigger, a 0.2 update fires it again.
        timer.Restart();
        timer.ResetTriggerTime(0.1f);
        timer.Update(0.2f);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void ThreadCountdownsEndAfterTheirSeconds()
    {
        HTimer timer = new HTimer();
        ManualResetEventSlim ticked = new ManualResetEventSlim(), ended = new ManualResetEventSlim();
        timer.tick += ticked.Set;
        DateTime start = DateTime.Now;
        // The countdowns run on other threads and signal from there, so the test waits up to five
        // seconds, then checks at least 0.9 seconds passed and isEnd is set.
        timer.Timing(1);
        new HTimer().Timing_t(1, ended.Set);
        Assert.True(ticked.Wait(5000) && ended.Wait(5000));
        Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(0.9));
        Assert.True(timer.isEnd);
    }

    [Fact]
    public void CoroutineHelpersRunOnGameTime()
    {
        EngineLoop.Clear();
        MonoBehaviour host = new GameObject("host").AddComponent<MonoBehaviour>();
        EngineLoop.Step();
        List<string> log = new List<string>();
        float last = 0;
        host.StartCoroutine(HTimer.Timing(0.5f, () => log.Add("timing")));
        host.StartCoroutine(HTimer.IntervalTiming(1f, 0.25f, () => log.Add("tick"), () => log.Add("end")));
        host.StartCoroutine(HTimer.InTimingPa(0.5f, t => last = t));
        host.StartCoroutine(HTimer.FrameNext(() => log.Add("next")));
        int frames = 0;
        host.StartCoroutine(HTimer.InTiming(() => frames++, () => frames < 3));

        // After one frame only FrameNext has logged, so the timed helpers wait on game time, not
        // frames.
        EngineLoop.Step();
        Assert.Equal(new[] { "next" }, log);
        EngineLoop.Run(0.5f);
        Assert.Contains("timing", log);
        Assert.True(last >= 0.5f);
        // InTiming calls its action each frame while the condition holds, stopping at 3.
        Assert.Equal(3, frames);
        // By 1.1 seconds the 1-second IntervalTiming has ticked four times at 0.25-second steps
        // and logged "end" last.
        EngineLoop.Run(0.6f);
        Assert.Equal(4, log.FindAll(s => s == "tick").Count);
        Assert.Equal("end", log[log.Count - 1]);
    }

    [Fact]
    public void ATaskTimerTicksUntilItsTotalAndEndsOnce()
    {
        int ticks = 0, ends = 0;
        float first = 0;
        ManualResetEventSlim done = new ManualResetEventSlim();
        // The tick runs on another thread, hence Interlocked; the first tick records its time,
        // expected to be the 0.1 interval.
        TaskTimer timer = HTimerTask.Instance.InTiming(300f, 0.1f, t => { if (Interlocked.Increment(ref ticks) == 1) first = t; }, () => { ends++; done.Set(); });
        timer.Start();
        Assert.True(done.Wait(5000));
        // The extra sleep after the end shows no further ticks or ends follow, while allowing 3 or
        // 4 ticks.
        Thread.Sleep(300);
        Assert.InRange(ticks, 3, 4);
        Assert.Equal(0.1f, first, 3);
        Assert.Equal(1, ends);

        ManualResetEventSlim once = new ManualResetEventSlim();
        // A TaskTimer also works alone, with a delay and one callback.
        new TaskTimer(0.05f, once.Set).Start();
        Assert.True(once.Wait(5000));
    }
}

public class PoolTests
{
    [Fact]
    public void PoolsAreSharedByNameAndGiveBackWhatWasPut()
    {
        // Pools are keyed by name: creating again or GetAndCreate returns the same instance, and
        // asking for another element type under that name gives null.
        HObjectPool<string> pool = BerryObjectPool.CreateObjectPool<string>("words");
        Assert.Same(pool, BerryObjectPool.CreateObjectPool<string>("words"));
        Assert.Same(pool, BerryObjectPool.GetAndCreateObjectPool<string>("words"));
        Assert.Null(BerryObjectPool.GetObjectPool<int>("words"));

        Assert.False(pool.HasNext());
        pool.PutObject("a");
        pool.RecycleObject("b");
        // Recycling the same object twice leaves one copy, and the items come back in the order
        // they were added.
        pool.RecycleObject("b");
        Assert.Equal("a", pool.GetObject());
        Assert.Equal("b", pool.GetObject());
        Assert.False(pool.HasNext());

        // After destruction the name is free, and GetAndCreate makes a new pool.
        BerryObjectPool.DestroyObjectPool("words");
        Assert.False(BerryObjectPool.HasObjectPool("words"));
        Assert.NotSame(pool, BerryObjectPool.GetAndCreateObjectPool<string>("words"));
    }
}
