// Plain stand-in for Unity's UI Selectable, Button, Toggle, ToggleGroup, InputField, Slider and Dropdown (engine not on any registry): members the game calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock { get; } = new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
            selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    // Pointer and selection events drive the visual state as in Unity; only the left button counts.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();
        public static List<Selectable> allSelectables { get { return new List<Selectable>(s_Selectables); } }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        private bool isPointerDown, hasSelection;

        public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        /// <summary>
        /// Only the serialized flag counts here; Unity's version also returns false when a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        /// <summary>
        /// Highlighted is never returned, because this stub does not handle pointer enter or exit,
        /// while Unity reports Highlighted for a hovered control.
        /// </summary>
        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                return SelectionState.Normal;
            }
        }

        private void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
            isPointerDown = false;
            hasSelection = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            isPointerDown = hasSelection = false;
            if (m_Transition == Transition.ColorTint) StartColorTween(Color.white, true);
            else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(null);
            base.OnDisable();
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy) return;
            Color tint;
            Sprite sprite;
            switch (state)
            {
                case SelectionState.Normal: tint = m_Colors.normalColor; sprite = null; break;
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; sprite = m_SpriteState.selectedSprite; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
                default: tint = Color.black; sprite = null; break;
            }
            // The Animation transition does nothing in this stub, whereas Unity sets the matching
            // trigger on the control's Animator.
            if (m_Transition == Transition.ColorTint) StartColorTween(tint * m_Colors.colorMultiplier, instant);
            else if (m_Transition == Transition.SpriteSwap) DoSpriteSwap(sprite);
        }

        private void StartColorTween(Color targetColor, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(targetColor, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        private void DoSpriteSwap(Sprite newSprite)
        {
            if (image == null) return;
            image.overrideSprite = newSprite;
        }

        private void EvaluateAndTransitionToSelectionState()
        {
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(currentSelectionState, false);
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }

        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(); }
    }

    // The host clicks a button with OnPointerClick(new PointerEventData(EventSystem.current)).
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent {}

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>
        /// This runs only from OnPointerClick; Unity's Button also presses on a submit event from
        /// keyboard or gamepad navigation.
        /// </summary>
        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A null eventData is taken as a left click here; Unity reads eventData.button without
            // a check, so null would throw there.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None = 0, Fade = 1 }
        [Serializable] public class ToggleEvent : UnityEvent<bool> {}

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        [SerializeField] private ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group { get { return m_Group; } set { SetToggleGroup(value, true); PlayEffect(true); } }
        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            if (setMemberValue) m_Group = newGroup;
            if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
            if (newGroup != null && isOn && IsActive()) newGroup.NotifyToggleOn(this);
        }

        // In an active group that may not be left empty, switching the only lit toggle off keeps it on;
        // the event is sent even then, as in Unity.
        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            PlayEffect(toggleTransition == ToggleTransition.None);
            onValueChanged.Invoke(m_IsOn);
        }

        private void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // As in Button, a null eventData counts as a left click, where Unity's Toggle would
            // throw.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        protected override void Start() { EnsureValidState(); base.Start(); }
        protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }

        public void NotifyToggleOn(Toggle toggle)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            foreach (var other in m_Toggles.ToArray())
            {
                if (other == toggle) continue;
                other.isOn = false;
            }
        }

        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public bool AnyTogglesOn() { return m_Toggles.Find(x => x.isOn) != null; }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(x => x.isOn); }

        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            var active = ActiveToggles().ToList();
            for (int i = 1; i < active.Count; i++) active[i].isOn = false;
        }
    }

    // Typing is the host's part: setting text is what the keyboard would do.
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> {}

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public string text
        {
            get { return m_Text; }
            // Only null is replaced here; Unity's setter also applies the character limit,
            // validates characters for non-standard content types and removes line breaks in
            // single-line fields.
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> {}

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

        /// <summary>
        /// Only the stored value and the event change; Unity's Slider also moves its fill and
        /// handle rects to match.
        /// </summary>
        protected virtual void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) newValue = Mathf.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> {}

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            public OptionData() {}
            public OptionData(string text) { m_Text = text; }
            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        // With no options the value stays, as in Unity.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                // Unity also refreshes the shown caption text and image after setting the value;
                // this stub has neither.
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
