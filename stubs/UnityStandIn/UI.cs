// Stand-in for the game engine's UI (UnityEngine CanvasGroup; UnityEngine.UI Image, Button, Slider, ScrollRect;
// UnityEngine.Events UnityEvent; TMPro TextMeshProUGUI; ProBuilder2.Common, named by a using only). State only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        public float value
        {
            get => current;
            set { value = Math.Clamp(value, 0f, 1f); if (value == current) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : Behaviour
    {
        public bool horizontal;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = string.Empty;
    }
}

namespace ProBuilder2.Common
{
    /// <summary>The scripts name this namespace in a using only; a namespace needs a type to exist.</summary>
    internal static class NamespaceMarker { }
}
