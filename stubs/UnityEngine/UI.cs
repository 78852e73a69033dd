// Stand-in for the game engine's UI: events, pointer handlers and the UI controls that this
// project's scripts touch (Image, Text, Button, Toggle, ToggleGroup, InputField, ScrollRect).
// A plain replacement with only the members they call; nothing is drawn, and the host "clicks"
// a control by calling its OnPointerClick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        private List<TAction> calls = new List<TAction>();

        public void AddListener(TAction call) { calls.Add(call); }
        public void RemoveListener(TAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        /// <summary>A copy of the listeners, so a listener may change them while they run.</summary>
        protected TAction[] Calls { get { return calls.ToArray(); } }

        internal override UnityEventBase Copy()
        {
            UnityEventBase<TAction> copy = (UnityEventBase<TAction>)MemberwiseClone();
            copy.calls = new List<TAction>(calls);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in Calls) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Calls) call(arg0); }
    }

    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in Calls) call(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// PointerEventData is empty here and is built without arguments. The engine's version takes an
    /// EventSystem in its constructor and carries the pointer's button and position.
    /// </summary>
    public class PointerEventData { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any call counts as a click here, because the event data names no button. The engine's
        /// Button ignores clicks from any mouse button other than the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value == null) return;
                value.toggles.Add(this);
                if (on) value.NotifyToggleOn(this);
            }
        }

        /// <summary>
        /// In a group, turning one on turns the others off, and the last one on stays on unless
        /// the group allows switching off.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                bool before = on;
                on = value;
                if (toggleGroup != null && (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff)))
                {
                    on = true;
                    toggleGroup.NotifyToggleOn(this);
                }
                if (before != on) onValueChanged.Invoke(on);
            }
        }

        /// <summary>
        /// As with Button, no check on which mouse button was pressed is made here, unlike the
        /// engine's Toggle, which flips only on a left-button click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToList()) if (!ReferenceEquals(other, toggle)) other.isOn = false;
        }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string value = string.Empty;

        public string text
        {
            get { return value; }
            set
            {
                string before = this.value;
                this.value = value ?? string.Empty;
                if (before != this.value) onValueChanged.Invoke(this.value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }
}
