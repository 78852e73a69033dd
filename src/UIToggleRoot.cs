/*
 * Gathers the child HUIToggle components into one list and treats each toggle's position in that
 * list as its index. Start then sets them up according to toggleType and wires their click and
 * select callbacks. Radio joins every toggle to the required ToggleGroup and makes sure one is on,
 * and Multiterm switches on the first minSelect toggles. Clicks report changes of the highest
 * selected index to one external callback, then hold the number of selected toggles between
 * minSelect and maxSelect. Init must run before InitToggleGroup because the setup indexes the
 * rebuilt list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(ToggleGroup))]
public class UIToggleRoot : MonoBehaviour
{

    public ToggleType toggleType;
    public List<HUIToggle> m_Toggles;


    private Action<int> onToggleSelect;//外部回调，选择某个Toggle
    private ToggleGroup group;
    /// <summary>
    /// Enforced on every click in OnToggleClickEvent; Multiterm also turns on this many toggles at
    /// start, so it must not exceed the number of toggles.
    /// </summary>
    public int minSelect;
    public int maxSelect;
    /// <summary>
    /// -1 means nothing reported yet, so the first click that selects anything is always reported.
    /// </summary>
    private int lastSelectIndex = -1;

    void Start()
    {
        Init();
        InitToggleGroup();
    }

    void OnEnable()
    {
        // Re-enabling rebuilds the list and resets the reported index, but callbacks are wired
        // only once, in Start.
        Init();
    }

    public void Init()
    {
        m_Toggles = GetComponentsInChildren<HUIToggle>().ToList();
        lastSelectIndex = -1;
    }

    private void InitToggleGroup()
    {
        group = GetComponent<ToggleGroup>();
        switch (toggleType)
        {
            case ToggleType.CheckBox:
                { break; }
            case ToggleType.Multiterm:
                {
                    for (int i = 0; i < minSelect; i++)
                    {
                        m_Toggles[i].isOn = true;
                    }
                    break;
                }
            case ToggleType.Radio:
                {
                    for (int i = 0; i < m_Toggles.Count; i++)
                    {
                        m_Toggles[i].group = group;

                    }
                    // If joining the group left nothing selected, the first toggle is switched on
                    // so the radio set starts with a selection.
                    if (m_Toggles.Count > 0 && GetSelectCount() <= 0)
                    {
                        m_Toggles[0].isOn = true;
                    }
                    break;
                }
        }

        for (int i = 0; i < m_Toggles.Count; i++)
        {
            m_Toggles[i].SetClickEvent(OnToggleClickEvent);
            m_Toggles[i].SetSelectEvent(OnToggleSelectEvent);
        }
    }

    void Update()
    {

    }

    public void AddToggleItem(HUIToggle toggle)
    {
        m_Toggles.Add(toggle);
        toggle.group = group;
        InitToggleRect(toggle);
        // Gets the click handler through InitToggleRect but not the select handler that Start
        // wires.
        toggle.isOn = true;
    }

    private void InitToggleRect(HUIToggle toggle)
    {
        RectTransform rect = toggle.GetComponent<RectTransform>();
        rect.SetParent(transform);
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;
        toggle.SetClickEvent(OnToggleClickEvent);
    }

    /// <summary>
    /// 获取当前选中ID
    /// </summary>
    /// <returns></returns>
    public int GetSelectIndex()
    {
        // Returns the highest on index, or 0 when none is on; toggles on at 1 and 3 give 3.
        int index = 0;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// 获取当前选中
    /// </summary>
    /// <returns></returns>
    public int GetSelectCount()
    {
        int count = 0;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                count++;
            }
        }
        return count;
    }

    public int[] GetSelectIndexs()
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].isOn)
            {
                ids.Add(i);
            }
        }
        return ids.ToArray();
    }


    #region toggle controller
    public void SelectToggle(int index)
    {
        if (index >= 0 && index < m_Toggles.Count)
        {
            m_Toggles[index].isOn = true;
            // Unlike SetToggleIndex, this also fires the external callback.
            lastSelectIndex = index;
            if (onToggleSelect != null)
            {
                onToggleSelect(index);
            }
        }
    }

    /// <summary>
    /// Same selection as SelectToggle without firing the callback; UIViewPager uses it to mirror
    /// its page so that its own Move is not triggered again.
    /// </summary>
    public void SetToggleIndex(int index)
    {
        if (index >= 0 && index < m_Toggles.Count)
        {
            m_Toggles[index].isOn = true;
            lastSelectIndex = index;
        }
    }

    /// <summary>
    /// 选中按钮
    /// </summary>
    /// <param name="toggle"></param>
    public void OnToggleClickEvent(HUIToggle toggle)
    {
        // Only a click that changes the highest selected index is reported; the min/max limits
        // below hold for every click.
        if (lastSelectIndex != GetSelectIndex())
        {
            // The report happens before the limits below, so a click that the limits then undo may
            // already have been reported.
            lastSelectIndex = GetSelectIndex();
            if (onToggleSelect != null)
            {
                onToggleSelect(lastSelectIndex);
            }
        }
        //限制点击选项
        //limit
        if (GetSelectCount() < minSelect)
        {
            // E.g. minSelect 1 and the only selected toggle clicked off: the count drops to 0 and
            // that toggle is turned back on.
            toggle.isOn = true;
        }
        if (GetSelectCount() > maxSelect)
        {
            // E.g. maxSelect 2 with two on: a third click raises the count to 3 and the clicked
            // toggle is switched back off.
            toggle.isOn = false;
        }
    }

    /// <summary>
    /// 颜色、缩放等逻辑
    /// </summary>
    /// <param name="toggle"></param>
    public void OnToggleSelectEvent(HUIToggle toggle)
    {

    }

    /// <summary>
    /// 注册外部监听按钮事件
    /// </summary>
    /// <param name="onSelect"></param>
    public void SetToggleSelect(Action<int> onSelect)
    {
        onToggleSelect = onSelect;
    }

    /// <summary>
    /// 获取某个可用的按钮ID
    /// </summary>
    /// <returns></returns>
    public int GetFreeToggleIndex()
    {
        int id = -1;
        for (int i = 0; i < m_Toggles.Count; i++)
        {
            if (m_Toggles[i].interactable)
            {
                // Keeps overwriting, so the highest interactable index wins, or -1 when none is
                // interactable.
                id = i;
            }
        }

        return id;
    }

    public void SelectToggles(int[] indexs)
    {
        if (toggleType == ToggleType.Multiterm)
        {
            for (int i = 0; i < indexs.Length; i++)
            {
                // Negative indexes pass this check but are dropped by SelectToggle's range test;
                // each selected index fires the callback once.
                if (indexs[i] < m_Toggles.Count)
                {
                    SelectToggle(indexs[i]);
                }
            }
        }
    }
    #endregion
}
