// Stand-in for Unity's UnityEvent and uGUI (Graphic, Image, Button, Toggle, Canvas, CanvasGroup) and the EventSystem that takes the host's clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        /// <summary>
        /// Only listeners added in code exist here; Unity's UnityEvent also calls persistent
        /// listeners set in the Inspector and has RemoveListener.
        /// </summary>
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool m_IsOn = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);

        public static bool Click(string nameOrPath)
        {
            if (current == null) return false;
            var target = FindObjectsOfType<Selectable>().FirstOrDefault(s => (s is Button || s is Toggle) && s.enabled && s.interactable
                && (s.name == nameOrPath || Path(s.transform) == nameOrPath || Path(s.transform).EndsWith("/" + nameOrPath)));
            if (target == null) return false;
            try
            {
                if (target is Button b) b.onClick.Invoke();
                else ((Toggle)target).isOn = !((Toggle)target).isOn;
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
