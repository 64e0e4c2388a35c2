// Stand-in for the Unity engine: UnityEngine.UI controls. They keep their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Material _material;
        [SerializeField] private bool _raycastTarget = true;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public virtual Material material { get { return _material; } set { _material = value; } }
        /// <summary>
        /// Gives null in this stub, while Unity's Graphic returns its built-in white texture when
        /// no texture is set.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
        public bool raycastTarget { get { return _raycastTarget; } set { _raycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        /// <summary>
        /// Empty in this stub, while Unity registers the graphic for a layout rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }
    }


    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        [SerializeField] private int _fontSize = 14;
        private TextGenerator _generator;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public TextGenerator cachedTextGenerator { get { return _generator ?? (_generator = new TextGenerator()); } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = _fontSize, scaleFactor = 1f, generationExtents = extents };
        }

        public virtual float preferredWidth { get { return new TextGenerator().GetPreferredWidth(_text, GetGenerationSettings(Vector2.zero)); } }

        public virtual float preferredHeight
        {
            get
            {
                var width = rectTransform != null ? rectTransform.rect.width : 0f;
                return new TextGenerator().GetPreferredHeight(_text, GetGenerationSettings(new Vector2(width, 0f)));
            }
        }
    }

    public class Image : MaskableGraphic, ICanvasRaycastFilter
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }


        [SerializeField] private Sprite _sprite;
        [SerializeField] private Type _type;
        [SerializeField] private float _fillAmount = 1f;
        [SerializeField] private bool _preserveAspect;
        private Sprite _m_Sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Type type { get { return _type; } set { _type = value; } }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect { get { return _preserveAspect; } set { _preserveAspect = value; } }
        public override Texture mainTexture { get { return _sprite != null ? _sprite.texture : null; } }

        public override void SetNativeSize()
        {
            if (_sprite != null && rectTransform != null) rectTransform.sizeDelta = _sprite.rect.size;
        }

        /// <summary>
        /// Always true in this stub, while Unity's Image also tests the sprite's alpha at that
        /// point when alphaHitTestMinimumThreshold is above zero.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture _texture;
        [SerializeField] private Rect _uVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return _texture; } set { _texture = value; } }
        public Rect uvRect { get { return _uVRect; } set { _uVRect = value; } }
        public override Texture mainTexture { get { return _texture; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;

        /// <summary>
        /// Only stores the flag in this stub, while Unity also updates the transition state and
        /// clears the selection when a selected control stops being interactable.
        /// </summary>
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public Graphic targetGraphic { get { return _targetGraphic; } set { _targetGraphic = value; } }
        public Image image { get { return _targetGraphic as Image; } set { _targetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        // Interactable, and no CanvasGroup above it says otherwise.
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var groups = t.GetComponents<CanvasGroup>();
                foreach (var g in groups)
                {
                    if (g.enabled && !g.interactable) return false;
                }
                if (groups.Any(g => g.enabled && g.ignoreParentGroups)) break;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// The event data is ignored here, while Unity reacts only to the left pointer button, both
        /// here and in the click handlers of Button and Toggle.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) Select();
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            _onClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData) { OnPointerClick(null); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.UnregisterToggle(this);
                _group = value;
                if (_group != null && IsActive()) _group.RegisterToggle(this);
                if (_group != null && _isOn && IsActive()) _group.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        /// <summary>
        /// No graphic is shown or hidden in this stub, while Unity fades graphic with the state.
        /// Other toggles in the group are switched off through isOn, so their callbacks fire even
        /// when sendCallback is false.
        /// </summary>
        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value) return;
            _isOn = value;
            if (_group != null && IsActive())
            {
                if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
            }
            if (sendCallback && _isOn == value) onValueChanged.Invoke(_isOn);
        }

        protected override void OnEnable()
        {
            if (_group != null) _group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (_group != null) _group.UnregisterToggle(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool _allowSwitchOff;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return _allowSwitchOff; } set { _allowSwitchOff = value; } }

        public void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered with the group,
        /// while this stub does not check.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in _toggles.ToArray())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public bool AnyTogglesOn() { return _toggles.Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return _toggles.Where(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            var old = _allowSwitchOff;
            _allowSwitchOff = true;
            foreach (var t in _toggles.ToArray()) t.isOn = false;
            _allowSwitchOff = old;
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private float _value;
        [SerializeField] private Direction _direction;
        [SerializeField] private RectTransform _fillRect;
        [SerializeField] private RectTransform _handleRect;
        private SliderEvent _onValueChanged = new SliderEvent();

        public float minValue { get { return _minValue; } set { _minValue = value; Set(_value, false); } }
        public float maxValue { get { return _maxValue; } set { _maxValue = value; Set(_value, false); } }
        public bool wholeNumbers { get { return _wholeNumbers; } set { _wholeNumbers = value; Set(_value, false); } }
        public Direction direction { get { return _direction; } set { _direction = value; } }
        public RectTransform fillRect { get { return _fillRect; } set { _fillRect = value; } }
        public RectTransform handleRect { get { return _handleRect; } set { _handleRect = value; } }
        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public virtual float value
        {
            get { return _wholeNumbers ? Mathf.Round(_value) : _value; }
            set { Set(value, true); }
        }

        /// <summary>
        /// fillRect, handleRect and direction are never applied in this stub, and OnDrag does
        /// nothing, so the slider's visuals don't follow its value as they do in Unity.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            var v = _minValue <= _maxValue ? Mathf.Clamp(input, _minValue, _maxValue) : Mathf.Clamp(input, _maxValue, _minValue);
            if (_wholeNumbers) v = Mathf.Round(v);
            if (_value == v) return;
            _value = v;
            if (sendCallback) _onValueChanged.Invoke(v);
        }

        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        [SerializeField] private float _size = 0.2f;
        /// <summary>
        /// Only stored in this stub, while Unity sizes and places the handle from value and size.
        /// </summary>
        [SerializeField] private RectTransform _handleRect;
        private ScrollEvent _onValueChanged = new ScrollEvent();

        public RectTransform handleRect { get { return _handleRect; } set { _handleRect = value; } }
        public float size { get { return _size; } set { _size = Mathf.Clamp01(value); } }
        public ScrollEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public float value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp01(value);
                if (_value == v) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform _content;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private Vector2 _normalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return _content; } set { _content = value; } }
        public RectTransform viewport { get { return _viewport; } set { _viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>
        /// Only stored and reported at once in this stub. Unity derives this value from the
        /// content's bounds within the viewport, moves the content when it is set, and raises
        /// onValueChanged from its late update.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                if (_normalizedPosition == value) return;
                _normalizedPosition = value;
                _onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {




        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = "";
        [SerializeField] private Text _textComponent;
        [SerializeField] private int _characterLimit;
        [SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();

        public int characterLimit { get { return _characterLimit; } set { _characterLimit = value; } }
        public LineType lineType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public OnChangeEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return _onEndEdit; } set { _onEndEdit = value; } }

        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (_characterLimit > 0 && v.Length > _characterLimit) v = v.Substring(0, _characterLimit);
                if (_text == v) return;
                _text = v;
                caretPosition = v.Length;
                if (_textComponent != null) _textComponent.text = v;
                _onValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus is set at once in this stub, while Unity activates the field on its next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }

        public override void Select()
        {
            base.Select();
            isFocused = true;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) ActivateInputField();
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text _captionText;
        [SerializeField] private int _value;
        private List<OptionData> _options = new List<OptionData>();
        private DropdownEvent _onValueChanged = new DropdownEvent();

        public Text captionText { get { return _captionText; } set { _captionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return _options; } set { _options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public int value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp(value, 0, Math.Max(0, _options.Count - 1));
                if (_value == v) return;
                _value = v;
                RefreshShownValue();
                _onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (_captionText != null) _captionText.text = _value < _options.Count ? _options[_value].text ?? "" : "";
        }

        /// <summary>
        /// Show and Hide do nothing and clicks open no list in this stub, while Unity builds and
        /// shows the option list on click.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    /// <summary>
    /// Mask and RectMask2D clip nothing in this stub, and the mesh effects below change no
    /// vertices, unlike in Unity.
    /// </summary>
    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
        public Rect canvasRect
        {
            get
            {
                // Corners are in world space in this stub, while Unity reports this rectangle in
                // the space of the canvas.
                var corners = new Vector3[4];
                ((RectTransform)transform).GetWorldCorners(corners);
                return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow
    {
    }

    public class CanvasScaler : UIBehaviour
    {


        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        /// <summary>
        /// Only stored in this stub, while Unity's CanvasScaler writes its computed factor into the
        /// canvas's scaleFactor.
        /// </summary>
        public float scaleFactor { get; set; } = 1f;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    // Layout groups are plain components here: they keep their settings and report the sizes their children ask for.
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset _padding = new RectOffset();

        public RectOffset padding { get { return _padding; } set { _padding = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        protected IEnumerable<RectTransform> LayoutChildren
        {
            get
            {
                foreach (Transform t in transform)
                {
                    if (!t.gameObject.activeInHierarchy || !(t is RectTransform rt)) continue;
                    var le = t.GetComponent<LayoutElement>();
                    if (le != null && le.ignoreLayout) continue;
                    yield return rt;
                }
            }
        }

        /// <summary>
        /// Looks only at a LayoutElement and the child's current rect, while Unity's LayoutUtility
        /// asks every layout component on the child, such as a Text for its preferred size.
        /// </summary>
        protected static float PreferredSize(RectTransform child, int axis)
        {
            var le = child.GetComponent<LayoutElement>();
            var own = le == null ? -1f : axis == 0 ? le.preferredWidth : le.preferredHeight;
            if (own >= 0f) return own;
            var min = le == null ? -1f : axis == 0 ? le.minWidth : le.minHeight;
            return Mathf.Max(min, child.rect.size[axis]);
        }

        public virtual float minWidth { get { return padding.horizontal; } }
        public virtual float minHeight { get { return padding.vertical; } }
        public virtual float preferredWidth { get { return padding.horizontal; } }
        public virtual float preferredHeight { get { return padding.vertical; } }

    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        protected float Along(int axis)
        {
            var children = LayoutChildren.ToList();
            var sum = children.Sum(c => PreferredSize(c, axis)) + spacing * Math.Max(0, children.Count - 1);
            return sum + (axis == 0 ? padding.horizontal : padding.vertical);
        }

        protected float Across(int axis)
        {
            var children = LayoutChildren.ToList();
            var max = children.Count == 0 ? 0f : children.Max(c => PreferredSize(c, axis));
            return max + (axis == 0 ? padding.horizontal : padding.vertical);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return Along(0); } }
        public override float preferredHeight { get { return Across(1); } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return Across(0); } }
        public override float preferredHeight { get { return Along(1); } }
    }

    /// <summary>
    /// No cell count is used, so the preferred sizes are only the padding inherited from
    /// LayoutGroup, while Unity's grid sizes itself from cellSize, spacing and its children.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    /// <summary>
    /// Resizes nothing in this stub, and LayoutRebuilder below rebuilds nothing either, unlike in
    /// Unity.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {

    }

    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
