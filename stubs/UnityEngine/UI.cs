// Stand-in for the engine's UI (UnityEngine.UI), events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): controls keep their values and call their listeners; there is no
// layout, so the pointer is never over a UI object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        /// <summary>
        /// There is no RemoveListener here, so a listener stays for the event's lifetime.
        /// </summary>
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Toggle : Behaviour
    {
        bool value;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>A change calls the listeners, as a click does.</summary>
        public bool isOn
        {
            get => value;
            set { if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue
        {
            get => maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue);
            set => this.value = minValue + value * (maxValue - minValue);
        }
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// This stub's current is one instance that is never null, whereas Unity's is the scene's
        /// enabled EventSystem and is null without one.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
    }
}
