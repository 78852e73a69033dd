using System;
using UnityEngine;

public enum WindowStatus
{
    Show, Hide
}

/// <summary>
/// How a window pushed on HWindowManager's stack treats the windows already there.
/// </summary>
public enum DisplayMode
{
    Default, DefaultTop, Single, SingleTop, SingleBack, Base
}

/// <summary>
/// A window that HWindowManager stacks. It registers itself under its GameObject's name when it
/// wakes, shows and hides itself, and finds the panels below it, shown or not.
/// </summary>
public class HWindowBase : MonoBehaviour
{
    public DisplayMode displayType = DisplayMode.Default;
    public WindowStatus windowStatus = WindowStatus.Show;

    protected virtual void Awake()
    {
        HWindowManager.Instance.RegistWindow(name, this);
    }

    public virtual void Display()
    {
        gameObject.SetActive(true);
        windowStatus = WindowStatus.Show;
    }

    public virtual void Finish()
    {
        windowStatus = WindowStatus.Hide;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The window's place in the stack becomes its canvas's sorting order, so a higher one draws on top.
    /// </summary>
    public void SetDepth(int depth)
    {
        GetComponent<Canvas>().sortingOrder = depth;
    }

    /// <summary>
    /// Shows the open panels again, so they read their data anew.
    /// </summary>
    public virtual void DoRefresh()
    {
        foreach (UIPanel panel in GetComponentsInChildren<UIPanel>())
        {
            panel.Display();
        }
    }

    public T GetChildPanel<T>() where T : UIPanel
    {
        return GetComponentInChildren<T>(true);
    }

    public UIPanel GetChildPanel(string panelName)
    {
        return Array.Find(GetComponentsInChildren<UIPanel>(true), p => p.name == panelName);
    }
}
