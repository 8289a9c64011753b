// Stand-in for Unity's UI, events and event system (UnityEngine.Events, UnityEngine.UI,
// UnityEngine.EventSystems): only the members that the game calls, doing their work in plain C#.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool isOnValue;

        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => isOnValue = value;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1;
        [SerializeField] private float valueField;

        public float value
        {
            get => valueField;
            set
            {
                // Clamps but never rounds: this stub has no wholeNumbers option, unlike Unity's
                // Slider.
                float clamped = System.Math.Clamp(value, minValue, maxValue);
                if (valueField == clamped) return;
                valueField = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        internal GameObject pointerOverUI;
        /// <summary>
        /// This stub's current is a fixed instance that always exists and is not a component,
        /// whereas Unity's is null until an active EventSystem component is in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>True while the pointer's press is on a UI object rather than on the world.</summary>
        public bool IsPointerOverGameObject() => pointerOverUI != null;
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        /// <summary>
        /// This stub ignores the event system argument, whereas Unity's PointerEventData keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
