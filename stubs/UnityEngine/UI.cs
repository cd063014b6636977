// A plain stand-in for the Unity engine, written from the scripts' calls: the UI widgets and the
// events that the scenes wire to the scripts' handlers. Host-facing: EventSystem.Click(name) and
// EventSystem.Slide(name, value) act as a tap on a button and a drag of a slider.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set up in the scene or prefab (target and method), copied by Instantiate.</summary>
    [System.Serializable]
    public sealed class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument, boolArgument;

        internal void Invoke()
        {
            var m = target.GetType().GetMethod(methodName, hasArgument ? new[] { typeof(bool) } : System.Type.EmptyTypes);
            m.Invoke(target, hasArgument ? new object[] { boolArgument } : null);
        }
    }

    [System.Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();
        List<UnityAction> listeners;
        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);

        /// <summary>As the editor wires a button: the call is kept with the object and its copies.</summary>
        public void AddPersistentListener(Object target, string methodName) => calls.Add(new PersistentCall { target = target, methodName = methodName });
        public void AddPersistentListener(Object target, string methodName, bool argument) =>
            calls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, boolArgument = argument });

        public void Invoke()
        {
            foreach (PersistentCall c in calls.ToArray()) if (c.target) c.Invoke();
            foreach (UnityAction a in (listeners ?? new List<UnityAction>()).ToArray()) a();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Kept between minValue and maxValue; a change fires onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    /// <summary>Routes the host's taps and drags to the active UI widget of that name.</summary>
    public static class EventSystem
    {
        static T Widget<T>(string name) where T : Behaviour
        {
            foreach (T w in Object.FindObjectsOfType<T>()) if (w.name == name && w.enabled) return w;
            return null;
        }

        /// <summary>Taps the button; returns why nothing happened, or null when it was clicked.</summary>
        public static string Click(string name)
        {
            Button b = Widget<Button>(name);
            if (b == null) return "no active button named " + name;
            if (!b.interactable) return name + " is not interactable";
            Engine.Guard(b.onClick.Invoke);
            return null;
        }

        public static string Slide(string name, float value)
        {
            Slider s = Widget<Slider>(name);
            if (s == null) return "no active slider named " + name;
            Engine.Guard(() => s.value = value);
            return null;
        }
    }
}
