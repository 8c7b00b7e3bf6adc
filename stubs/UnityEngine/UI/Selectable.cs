// Stand-in for the Unity engine (UnityEngine.UI: Selectable, Button, Toggle, Slider, InputField, ScrollRect): hold values and fire events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        // As the editor does, the target graphic is the object's own Graphic (a control's object carries an Image).
        public Graphic targetGraphic
        {
            // Reading this can add an Image component here. Unity's getter only returns the
            // assigned graphic, which may be null.
            get => m_TargetGraphic ??= GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
            set => m_TargetGraphic = value;
        }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        // Interactable unless a CanvasGroup up the hierarchy says otherwise.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
        /// <summary>
        /// Empty here. Unity's Selectable uses a left-button press to select the object and enter
        /// its pressed state.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        /// <summary>
        /// A click from any pointer button presses the button here, since the event data has no
        /// button field. Unity presses only on a left-button click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        // held within the slider's range (0 to 1); a change is announced
        public virtual float value
        {
            get => m_Value;
            set
            {
                // The range is fixed at 0 to 1 here. Unity clamps to the minValue and maxValue
                // properties and can round to whole numbers.
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        RectTransform m_Content;
        // A scroll view's content is a child object; one is made when the scene left it unset.
        public RectTransform content
        {
            get
            {
                // Unity's getter returns null here instead of creating a child.
                if (m_Content == null)
                {
                    GameObject go = new GameObject("Content");
                    go.transform.SetParent(transform, false);
                    m_Content = (RectTransform)go.transform;
                }
                return m_Content;
            }
            set => m_Content = value;
        }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }
}
