// A stand-in for Unity's UI module, written for this game: widgets keep their state and events call
// their listeners; nothing is drawn.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine
{
    public class Canvas : Component
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Button : Component
    {
        public bool interactable = true;
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Component
    {
        public float minValue;
        public float maxValue = 1f;
        /// <summary>
        /// Listeners get no argument in this stub; Unity's onValueChanged passes the new float.
        /// </summary>
        public readonly UnityEvent onValueChanged = new UnityEvent();
        float current;

        // Kept between minValue and maxValue; a change calls onValueChanged.
        public float value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, minValue, maxValue);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke();
                }
            }
        }
    }

    public class InputField : Component
    {
        public enum InputType
        {
            Standard
        }

        public InputType inputType;
        public string text = "";
        public readonly UnityEvent onEndEdit = new UnityEvent();
    }
}
