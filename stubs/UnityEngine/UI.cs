// Stand-in for the Unity engine (not rebuilt): the UI components, UnityEvent and the pointer click interface.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private string content = string.Empty;

        // never null: "" by default and when set to null, as in Unity
        public string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }
    }

    public class Image : Behaviour
    {
        private float fill = 1;

        public Sprite sprite { get; set; }

        public bool fillClockwise { get; set; } = true;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// Setting isOn only stores the value; Unity's Toggle also raises onValueChanged when the
        /// value changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Stored as given, where Unity's Slider clamps the value to minValue..maxValue (0..1 by
        /// default) and raises onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class Scrollbar : Behaviour
    {
        /// <summary>
        /// Unity's Scrollbar clamps the value to 0..1 and raises onValueChanged; here it is only
        /// stored.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Behaviour
    {
        private string content = string.Empty;

        public string text
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }
    }

    public class Dropdown : Behaviour
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int current;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // setting a different value invokes onValueChanged, as in Unity
        public int value
        {
            get { return current; }
            set
            {
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}
