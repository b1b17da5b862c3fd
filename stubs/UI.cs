// Stand-in for the engine's UI: events, pointer interfaces, Canvas, CanvasGroup, Image, Button,
// Toggle and Slider (their events fire only on a change), and TextMesh Pro's text and font.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call) => _listeners.Add(call);

        public void RemoveListener(Action call) => _listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> _listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (var listener in _listeners.ToArray()) listener(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Selectable : UIBehaviour
    {
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        private bool _isOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float value
        {
            get => _value;
            set
            {
                // Clamped to a fixed range of 0 to 1; Unity's Slider clamps to its minValue and
                // maxValue, which start at 0 and 1.
                var clamped = Mathf.Clamp01(value);
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }

        public TMP_FontAsset font { get; set; }
    }
}
