/*
 * Keeps a separate window registry and display stack for each scene, keyed by the active scene's
 * name, and applies each window's display mode when it is pushed or popped. RegistWindow is the
 * only method that creates the entry for a scene, so the other active-scene methods need a
 * registration in that scene first; otherwise the dictionary indexer throws KeyNotFoundException.
 * PushWindow and PopWindow keep windowStack in order, with the topmost window last pushed.
 * SingleBack windows also park hidden windows on windowDisStack so PopWindow can show them again.
 * CloneData and InitWindowData snapshot and restore the active scene's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HWindowManager
{
    /// <summary>
    /// Created lazily on first access to Instance. Being a plain static object rather than a scene
    /// object, it and DataMap survive scene loads, which is why all state is keyed by scene name.
    /// </summary>
    static HWindowManager instance = null;

    Dictionary<string, HWindowData> DataMap = new Dictionary<string, HWindowData>();

    public static HWindowManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HWindowManager();
            }
            return instance;
        }


    }

    public void ClearAllWindow()
    {
        // Destroys the GameObject of every registered window in the active scene, skipping entries
        // that compare equal to null.
        foreach (string name in DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Keys)
        {
            if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap[name] != null)
            {
                GameObject.Destroy(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap[name].gameObject);
            }
        }

        // The clears run after the loop because changing windowMap while enumerating its keys
        // would throw.
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Clear();
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Clear();
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Clear();
    }
    public void RefreshActiveWindow()
    {
        foreach (string name in DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Keys)
        {
            // Only windows whose status is Show get DoRefresh; hidden or finished ones keep their
            // old content.
            if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap[name].windowStatus == WindowStatus.Show)
            {
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap[name].DoRefresh();
            }
        }
    }
    public void ClearAllWindow(string scene)
    {
        // Unlike the overload above, an unknown scene is a no-op here rather than an exception.
        if (!DataMap.ContainsKey(scene)) return;

        foreach (string name in DataMap[scene].windowMap.Keys)
        {
            if (DataMap[scene].windowMap[name] != null)
            {
                GameObject.Destroy(DataMap[scene].windowMap[name].gameObject);
            }
        }

        DataMap[scene].windowMap.Clear();
        DataMap[scene].windowStack.Clear();
        DataMap[scene].windowDisStack.Clear();
    }


    public void ClearNullData()
    {
    }

    public HWindowData CloneData()
    {
        Dictionary<string, HWindowBase> newDic = new Dictionary<string, HWindowBase>();
        // The new dictionary holds the same window references, so windows are shared with the live
        // state, not copied.
        Dictionary<string, HWindowBase> oldDic = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap;
        foreach (string name in oldDic.Keys)
        {
            newDic.Add(name, oldDic[name]);
        }

        Stack<HWindowBase> windowStack = new Stack<HWindowBase>();
        // ToArray lists a stack from top to bottom, so pushing from the last element back to the
        // first rebuilds the same order. For example, bottom A, B, top C gives [C, B, A]; pushing
        // A, B, C leaves C on top again.
        HWindowBase[] array = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.ToArray();
        for (int j = array.Length - 1; j >= 0; j--)
        {
            windowStack.Push(array[j]);
        }

        Stack<HWindowBase> windowDisStack = new Stack<HWindowBase>();
        HWindowBase[] dis = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.ToArray();
        for (int j = dis.Length - 1; j >= 0; j--)
        {
            windowDisStack.Push(dis[j]);
        }

        HWindowData data = new HWindowData(windowStack, windowDisStack, newDic);

        return data;
    }
    public void InitWindowData(HWindowData data)
    {

        // These clears empty the current collections before replacing them. The data passed in
        // must therefore hold other collection instances, as CloneData returns. Passing the
        // scene's own HWindowData would empty it.
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Clear();
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Clear();
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Clear();

        // The scene adopts data's collections by reference, so later pushes and pops also show up
        // in the object passed in.
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap = data.windowMap;
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack = data.windowDisStack;
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack = data.windowStack;
    }
    public bool RegistWindow(string name, HWindowBase window)
    {

        // First registration in a scene creates that scene's HWindowData, which the other
        // active-scene methods then rely on.
        if (!DataMap.ContainsKey(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
        {
            DataMap.Add(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, new HWindowData());
        }
        bool success = false;
        if (!DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Add(name, window);
            success = true;
        }
        else
        {
            // A duplicate name replaces the earlier window, so both branches return true. The
            // replaced window stays on the stacks if it was pushed.
            DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Remove(name);
            DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Add(name, window);
            success = true;
        }
        return success;
    }

    public bool RemoveWindow(string name)
    {

        bool success = false;
        // Removes only the name from windowMap; the window is left on windowStack and
        // windowDisStack if it is there.
        if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.Remove(name);
            success = true;
        }
        return success;
    }

    public HWindowBase GetWindow(string name)
    {

        HWindowBase window = null;
        if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.ContainsKey(name))
        {
            window = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap[name];
        }
        else
        {
            // A missing name is logged and null is returned instead of throwing.
            Debug.LogError("don't contain the window " + name);
        }
        return window;
    }

    public T GetWindow<T>()
    {
        // The lookup key is the type's simple Name, without namespace, so this only finds windows
        // registered under their class name. If the stored window is not a T, the cast throws.
        Type type = typeof(T);
        HWindowBase window = GetWindow(type.Name);
        return (T)(object)window;
    }

    public bool HasWindow(string name)
    {
        return DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowMap.ContainsKey(name);
    }

    public void PushWindow(HWindowBase window)
    {
        // A window already on the stack is left in place and keeps its depth; SetDepth below is
        // not reached.
        if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Contains(window))
        {
            return;
        }
        switch (window.displayType)
        {
            case DisplayMode.Default:
                if (!DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Contains(window))
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(window);
                }


                break;
            case DisplayMode.DefaultTop:
                if (!DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Contains(window))
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(window);
                }


                break;
            case DisplayMode.Single:
                SinglePushMode(window);
                break;
            case DisplayMode.SingleTop:
                SinglePushMode(window);
                break;
            case DisplayMode.SingleBack:
                // Empties the whole stack. Shown windows that are not Base are finished and parked
                // on windowDisStack, and the rest are dropped. With bottom A, B, top C all shown,
                // C, B, A are parked in that order, leaving A on top of windowDisStack so
                // PopWindow shows A first.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0)
                {
                    HWindowBase windowBase = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                    if (windowBase.displayType != DisplayMode.Base && windowBase.windowStatus == WindowStatus.Show)
                    {
                        Debug.Log("huishou" + windowBase.name);
                        windowBase.Finish();
                        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Push(windowBase);
                    }
                }
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(window);
                break;
        }
        // Depth equals the stack size after the push. Pushing a Default window onto two windows
        // gives depth 3, and any Single mode gives depth 1. A mode not listed in the switch, such
        // as Base, is not pushed but still gets the current count.
        window.SetDepth(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count);
    }
    void SinglePushMode(HWindowBase window)
    {
        // Every window is popped, but Base windows are only dropped from the stack and not
        // finished, so they stay visible while no longer tracked in windowStack.
        while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0)
        {
            HWindowBase windowBase = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
            if (windowBase.displayType != DisplayMode.Base)
            {
                windowBase.Finish();
            }
        }
        DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(window);
    }
    public int GetActiveWindowCount()
    {
        return DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count;
    }
    public int GetExistWindowCount()
    {
        // Counts windows on the display stack plus those parked for later redisplay by a
        // SingleBack pop.
        return DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count + DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Count;
    }

    public HWindowBase PeekWindow()
    {
        HWindowBase window = null;
        Debug.Log(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count);
        if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0)
        {
            window = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek();
        }
        return window;
    }

    public void PopWindow(HWindowBase window)
    {
        Stack<HWindowBase> tempStack = new Stack<HWindowBase>();
        Queue<HWindowBase> disQueue = new Queue<HWindowBase>();
        // A window that is not on the stack, e.g. one already popped, leaves the stack as it is.
        if (!DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Contains(window))
        {
            return;
        }

        switch (window.displayType)
        {
            case DisplayMode.Default:
                // Windows above the target are lifted into tempStack, the target is removed, and
                // they are put back in their old order with depth equal to the new count. Popping
                // B from bottom A, B, C, top D puts C back at depth 2 and D at depth 3.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek() != window)
                {
                    tempStack.Push(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop());
                }
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                while (tempStack.Count > 0)
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(tempStack.Pop());
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek().SetDepth(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count);
                }
                tempStack.Clear();
                break;
            case DisplayMode.Single:

                // Same removal as Default, but the windows put back keep their previous depths.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek() != window)
                {
                    tempStack.Push(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop());
                }
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                while (tempStack.Count > 0)
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(tempStack.Pop());
                }
                tempStack.Clear();
                break;
            case DisplayMode.SingleTop:
                // Every window above the target is popped and finished for good, then the target
                // itself is removed.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek() != window)
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop().Finish();
                }
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                break;
            case DisplayMode.DefaultTop:
                // All windows above the target are popped before any Finish runs, so each Finish
                // sees the target already on top. The queue finishes them from the top window
                // down.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0 && DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek() != window)
                {
                    HWindowBase wind = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                    disQueue.Enqueue(wind);

                }
                while (disQueue.Count > 0)
                {
                    HWindowBase wind = disQueue.Dequeue();
                    wind.Finish();
                }
                // Contains is true here because of the guard at the top, and the loop has left the
                // target on top, so this Pop removes the target.
                if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Contains(window))
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                }
                break;
            case DisplayMode.SingleBack:

                // Removes the target while keeping the windows above it in their order, without
                // changing their depths.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0 && DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Peek() != window)
                {
                    tempStack.Push(DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop());

                }
                if (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Count > 0)
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Pop();
                }
                while (tempStack.Count > 0)
                {
                    DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowStack.Push(tempStack.Pop());

                }
                tempStack.Clear();
                // Parked windows are shown again from the top of windowDisStack. Showing a
                // SingleBack window ends the method, so the windows under it stay parked for a
                // later pop. Without one, the stack drains and the Clear below finds it already
                // empty.
                while (DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Count > 0)
                {
                    HWindowBase wind = DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Pop();
                    if (wind.displayType == DisplayMode.SingleBack)
                    {
                        wind.Display();
                        return;
                    }
                    wind.Display();
                }
                DataMap[UnityEngine.SceneManagement.SceneManager.GetActiveScene().name].windowDisStack.Clear();

                break;
        }
    }

}

/// <summary>
/// Holds one scene's state: windowStack lists pushed windows with the latest on top, windowDisStack
/// holds windows hidden by a SingleBack push, and windowMap maps registration names to windows.
/// </summary>
public class HWindowData
{
    public Stack<HWindowBase> windowStack = new Stack<HWindowBase>();
    public Stack<HWindowBase> windowDisStack = new Stack<HWindowBase>();
    public Dictionary<string, HWindowBase> windowMap = new Dictionary<string, HWindowBase>();

    public HWindowData() { }
    /// <summary>
    /// Stores the given collections themselves, so the caller and this object share them.
    /// </summary>
    public HWindowData(Stack<HWindowBase> windowStack, Stack<HWindowBase> windowDisStack, Dictionary<string, HWindowBase> windowMap)
    {
        this.windowStack = windowStack;
        this.windowDisStack = windowDisStack;
        this.windowMap = windowMap;
    }
}
