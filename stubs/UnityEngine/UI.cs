// Stand-in for Unity's UI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and pointer events (UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();
        /// <summary>
        /// Only adding is stubbed: there is no RemoveListener as in Unity, so listeners stay for
        /// the event's life.
        /// </summary>
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { public bool IsActive() { return isActiveAndEnabled; } }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic { public string text { get; set; } = string.Empty; }

    public class Image : Graphic { public float fillAmount { get; set; } = 1f; }

    public class RawImage : Graphic { public Texture texture { get; set; } }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        /// <summary>
        /// This stub ignores which button clicked, since PointerEventData here has no button.
        /// Unity's Button and Toggle act only on the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }

    /// <summary>A drag along x moves the value: a 100-pixel drag spans the whole range.</summary>
    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float> { }
        [NonSerialized] SliderEvent m_OnValueChanged = new SliderEvent();
        float m_Value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Unity's Slider instead places the value where the pointer lies across its rect. Here
        /// only the x delta counts, whatever the slider's size.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) value += eventData.delta.x / 100f * (maxValue - minValue);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [NonSerialized] ToggleEvent m_OnValueChanged = new ToggleEvent();
        bool m_IsOn = true;

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; m_OnValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }
}
