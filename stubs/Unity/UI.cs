// Stand-in for Unity's events, UI widgets and event system (not Unity's code): widgets keep their state and raise
// their events when the host or the scripts change them; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public class OnChangeEvent : UnityEvent<string> { }

        private string content = "";
        private SubmitEvent endEdit = new SubmitEvent();
        private OnChangeEvent valueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return endEdit; } set { endEdit = value; } }
        public OnChangeEvent onValueChanged { get { return valueChanged; } set { valueChanged = value; } }
        public bool isFocused { get; private set; }

        public string text
        {
            get { return content; }
            set
            {
                if (content == (value ?? "")) return;
                content = value ?? "";
                valueChanged.Invoke(content);
            }
        }

        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float current;
        private SliderEvent valueChanged = new SliderEvent();

        /// <summary>
        /// Changing minValue or maxValue here leaves the current value as it was; Unity's Slider
        /// clamps it again to the new range and raises onValueChanged if it moves.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get { return valueChanged; } set { valueChanged = value; } }

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                valueChanged.Invoke(current);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it to reach the
        /// current input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(null) { }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public bool dragging { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
