using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// CheckBox toggles stand alone, Multiterm ones allow several on, Radio ones share a group.
/// </summary>
public enum ToggleType
{
    CheckBox, Multiterm, Radio
}

/// <summary>
/// A Toggle that tells its root about the player's clicks and about every change of its state.
/// </summary>
public class HUIToggle : Toggle
{
    private Action<HUIToggle> onClickEvent;
    private Action<HUIToggle> onSelectEvent;

    public void SetClickEvent(Action<HUIToggle> onClick)
    {
        onClickEvent = onClick;
    }

    public void SetSelectEvent(Action<HUIToggle> onSelect)
    {
        onSelectEvent = onSelect;
        onValueChanged.RemoveListener(OnValueChanged);
        onValueChanged.AddListener(OnValueChanged);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!isActiveAndEnabled || !interactable)
        {
            return;
        }
        base.OnPointerClick(eventData);
        if (onClickEvent != null)
        {
            onClickEvent(this);
        }
    }

    private void OnValueChanged(bool isOn)
    {
        if (onSelectEvent != null)
        {
            onSelectEvent(this);
        }
    }
}
