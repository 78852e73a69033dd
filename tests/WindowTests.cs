/*
 * Exercises HWindowManager's registry and window stack. Each window is a GameObject with a Canvas
 * and an HWindowBase, and its depth is read back from the Canvas sortingOrder. Windows are pushed
 * and popped under each DisplayMode to check which are shown, hidden or finished, and to check the
 * active and existing counts. Snapshots are taken with CloneData and restored with InitWindowData,
 * and ClearAllWindow is tested too. The Windows helper resets the shared manager and engine loop
 * before each test.
 */
using UnityEngine;
using Xunit;

public class WindowTests
{
    private static HWindowManager Manager { get { return HWindowManager.Instance; } }

    /// <summary>A new scene whose windows are registered and shown, with empty stacks.</summary>
    private static HWindowBase[] Windows(params DisplayMode[] modes)
    {
        EngineLoop.Clear();
        Manager.RegistWindow("none", null);
        // Clearing empties the stacks and registry left in the singleton by earlier tests.
        Manager.ClearAllWindow();
        HWindowBase[] windows = new HWindowBase[modes.Length];
        for (int i = 0; i < modes.Length; i++)
        {
            windows[i] = new GameObject("window" + i, typeof(Canvas)).AddComponent<HWindowBase>();
            windows[i].displayType = modes[i];
        }
        // One step lets each window register under its GameObject name, as GetWindow("window1")
        // shows.
        EngineLoop.Step();
        return windows;
    }

    private static int Depth(HWindowBase window) { return window.GetComponent<Canvas>().sortingOrder; }

    [Fact]
    public void WindowsRegisterAndStackWithDepths()
    {
        HWindowBase[] w = Windows(DisplayMode.Default, DisplayMode.Default, DisplayMode.Default);
        Assert.Same(w[1], Manager.GetWindow("window1"));
        Assert.True(Manager.HasWindow("window2"));
        Assert.Null(Manager.GetWindow("window9"));

        foreach (HWindowBase window in w) Manager.PushWindow(window);
        // Pushing a window already on the stack adds no depth, and depths stay 1 to 3 in push
        // order.
        Manager.PushWindow(w[0]);
        Assert.Equal(new[] { 1, 2, 3 }, new[] { Depth(w[0]), Depth(w[1]), Depth(w[2]) });
        Assert.Same(w[2], Manager.PeekWindow());

        // Popping the middle window removes it once and the second pop is ignored. The window
        // above moves down to depth 2.
        Manager.PopWindow(w[1]);
        Manager.PopWindow(w[1]);
        Assert.Equal(2, Manager.GetActiveWindowCount());
        Assert.Equal(2, Depth(w[2]));
        Assert.True(Manager.RemoveWindow("window1"));
        Assert.False(Manager.HasWindow("window1"));
    }

    [Fact]
    public void SingleModesFinishTheWindowsBelowButKeepBaseOnes()
    {
        HWindowBase[] w = Windows(DisplayMode.Base, DisplayMode.Default, DisplayMode.Single, DisplayMode.SingleTop, DisplayMode.Default);
        Manager.PushWindow(w[0]);
        Manager.PushWindow(w[1]);
        Manager.PushWindow(w[2]);
        // Only one window counts as active while Base is still shown, so Base windows stay out of
        // the active count and survive a Single push that hides Default.
        Assert.Equal(1, Manager.GetActiveWindowCount());
        Assert.Equal(WindowStatus.Hide, w[1].windowStatus);
        Assert.False(w[1].gameObject.activeSelf);
        Assert.Equal(WindowStatus.Show, w[0].windowStatus);

        // SingleTop hides the Single window under it.
        Manager.PushWindow(w[3]);
        Assert.Equal(WindowStatus.Hide, w[2].windowStatus);
        w[4].Display();
        Manager.PushWindow(w[4]);
        // Popping the SingleTop also hides w[4], pushed above it after being displayed, leaving no
        // active window.
        Manager.PopWindow(w[3]);
        Assert.Equal(0, Manager.GetActiveWindowCount());
        Assert.Equal(WindowStatus.Hide, w[4].windowStatus);
    }

    [Fact]
    public void SingleBackHidesTheShownWindowsAndItsPopBringsThemBack()
    {
        HWindowBase[] w = Windows(DisplayMode.Base, DisplayMode.Default, DisplayMode.SingleBack);
        Manager.PushWindow(w[0]);
        Manager.PushWindow(w[1]);
        Manager.PushWindow(w[2]);
        Assert.Equal(1, Manager.GetActiveWindowCount());
        // Hidden windows stay in the existing count, so the SingleBack pop can bring them back.
        Assert.Equal(2, Manager.GetExistWindowCount());
        Assert.False(w[1].gameObject.activeSelf);
        Assert.True(w[0].gameObject.activeSelf);

        // Popping SingleBack shows Default again and empties the existing count.
        Manager.PopWindow(w[2]);
        Assert.True(w[1].gameObject.activeSelf);
        Assert.Equal(WindowStatus.Show, w[1].windowStatus);
        Assert.Equal(0, Manager.GetExistWindowCount());
    }

    [Fact]
    public void DefaultTopPopFinishesTheWindowsAbove()
    {
        HWindowBase[] w = Windows(DisplayMode.DefaultTop, DisplayMode.Default, DisplayMode.Default);
        foreach (HWindowBase window in w) Manager.PushWindow(window);
        // Popping a DefaultTop window finishes every window pushed above it, deactivating them.
        Manager.PopWindow(w[0]);
        Assert.Equal(0, Manager.GetActiveWindowCount());
        Assert.False(w[1].gameObject.activeSelf);
        Assert.False(w[2].gameObject.activeSelf);
    }

    [Fact]
    public void ASnapshotRestoresTheStacksAndClearingDestroysTheWindows()
    {
        HWindowBase[] w = Windows(DisplayMode.Default, DisplayMode.Default);
        Manager.PushWindow(w[0]);
        // CloneData captures the stack holding only w[0], and InitWindowData puts it back after
        // w[1] was pushed.
        HWindowData snapshot = Manager.CloneData();
        Manager.PushWindow(w[1]);
        Manager.InitWindowData(snapshot);
        Assert.Same(w[0], Manager.PeekWindow());
        Assert.Equal(1, Manager.GetActiveWindowCount());

        Manager.ClearAllWindow();
        // Destruction happens on the next step, after which Unity's equality reports the window as
        // null.
        EngineLoop.Step();
        Assert.True(w[0] == null);
        Assert.False(Manager.HasWindow("window0"));
        Assert.Equal(0, Manager.GetExistWindowCount());
    }
}
