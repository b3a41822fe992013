// Stand-in for the Unity engine's events and UI (UnityEngine.Events, UnityEngine.UI): UnityEvent,
// Canvas, Image, Text, Button, Toggle, InputField, Scrollbar and the raycast filter interface. A plain
// stand-in: the host clicks and types by name, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase : ICloneable
    {
        public object Clone() { return MemberwiseClone(); }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners = new List<UnityAction>(listeners) { call }; }
        public void RemoveListener(UnityAction call) { listeners = new List<UnityAction>(listeners); listeners.Remove(call); }
        public void Invoke()
        {
            foreach (UnityAction call in listeners)
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners = new List<UnityAction<T0>>(listeners) { call }; }
        public void RemoveListener(UnityAction<T0> call) { listeners = new List<UnityAction<T0>>(listeners); listeners.Remove(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners)
                call(arg0);
        }
    }
}

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Canvas : Behaviour
    {
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>
        /// Empty in this stub; Unity's Image.SetNativeSize resizes the RectTransform to the
        /// sprite's native pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool value;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// A plain field in this stub, kept exactly as set with no event; Unity's Scrollbar.value
        /// is a property clamped to 0..1 that raises onValueChanged when it changes.
        /// </summary>
        public float value;
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        string value = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value ?? "";
                onValueChanged.Invoke(this.value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only so that a script's using of this namespace compiles.</summary>
    public class EventSystem : Behaviour
    {
    }
}
