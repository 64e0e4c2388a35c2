/*
 * Shows one node of a research tree: name, main image, mini icon, a level slider, a research timer
 * slider with its effects objects, and the connection lines and dots drawn around the node. Awake
 * hooks the button and maps each connection enum value to its serialized GameObject once. SetData
 * fills everything from a LeafData, hiding the previous node's lines and dots before showing the
 * new ones, so a reused view never mixes two nodes. Dispose returns the view to a blank state and
 * drops click subscribers. Every wrapper property is a no-op or returns a default when its
 * serialized reference is unassigned.
 */
using System;
using System.Collections.Generic;
using MVC;
using Pirates.UI.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ResearchTreeItemView : MonoBehaviour, IDisposable
    {
        #region fields

        [SerializeField] 
        private ImageOverride _image;
        [SerializeField] 
        private ImageOverride _imageMini;
        [SerializeField] 
        private Text _name;
        [SerializeField] 
        private Slider _progress;
        [SerializeField] 
        private Text _sliderText;
        [SerializeField] 
        private Button _button;
        /// <summary>
        /// The Enabled state is stored in this switcher's IsDisable flag; without it every node
        /// reads as enabled.
        /// </summary>
        [SerializeField]
        private ShaderSwitcher _shader;

        [Header("RESEARCH")]
        [SerializeField]
        private GameObject _researchProgress;
        [SerializeField]
        private GameObject _researchComplete;
        [SerializeField]
        private Slider _researchProgressSlider;
        [SerializeField]
        private Text _researchProgressSliderText;


        [Header("CONNECTIONS")]
        [SerializeField]
        private GameObject _leftConnection;
        [SerializeField] 
        private GameObject _rightConnection;
        [SerializeField] 
        private GameObject _topConnection;
        [SerializeField]
        private GameObject _topLeftConnection;
        [SerializeField]
        private GameObject _topRightConnection;
        [SerializeField]
        private GameObject _topLeftLargeConnection;
        [SerializeField]
        private GameObject _topRightLargeConnection;
        [SerializeField]
        private GameObject _topLargeLeftConnection;
        [SerializeField]
        private GameObject _topLargeRightConnection;
        [SerializeField]
        private GameObject _topLargeTopConnection;


        [SerializeField]
        [Header("DOTS")]
        private GameObject _topDot;
        [SerializeField]
        private GameObject _bottomDot;
        [SerializeField]
        private GameObject _leftDot;
        [SerializeField]
        private GameObject _rightDot;


        private int _id;
        /// <summary>
        /// Guards Register, because Dictionary.Add throws on a duplicate key if the maps were
        /// filled twice.
        /// </summary>
        private bool _registred;



        /// <summary>
        /// The lines and dots maps may hold null values for unassigned fields; ActiveContainer
        /// skips such entries silently, while ActiveDot logs them.
        /// </summary>
        private readonly Dictionary<ConnectionLinesType, GameObject> _connectionDictionary =
            new Dictionary<ConnectionLinesType, GameObject>();

        private readonly Dictionary<ConnectionDotsType, GameObject> _dotDictionary =
           new Dictionary<ConnectionDotsType, GameObject>();

        #endregion

        #region mono

        private void Awake()
        {
            if (_button != null)
            {
                // Awake runs once per component, so the button gets exactly one listener, and it
                // stays across Dispose.
                _button.onClick.AddListener(OnItemCkick);
            }


            if (!_registred) Register();
            _registred = true;
        }

        #endregion

        #region events

        /// <summary>
        /// Subscribers live here; Dispose calls RemoveAll, so a reused view needs its ITEM_CLICK
        /// handlers added again.
        /// </summary>
        private readonly OneListener<int> _onItemClick = new OneListener<int>();
        public event Action<int> ITEM_CLICK
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        #endregion

        #region properties

        public LeafData Data { get; set; }

        /// <summary>
        /// Exposes the main image, not the mini image.
        /// </summary>
        internal ImageOverride Icon
        {
            get { return _image; }
        }
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Width and Height come from the button's RectTransform and are 0 when the button or its
        /// RectTransform is missing.
        /// </summary>
        public float Width
        {
            get { return Size.x; }
        }

        public float Height
        {
            get { return Size.y; }
        }

        public bool Enabled
        {
            get
            {
                if (_shader != null) return !_shader.IsDisable;
                return true;
            }
            set
            {
                // Disabling sets IsDisable to true and calls Switch(true); enabling sets both
                // back.
                if (_shader != null)
                {
                    _shader.IsDisable = !value;
                    _shader.Switch(!value);
                }
            }
        }

        public float ProgressMin
        {
            get
            {
                if (_progress != null) return _progress.minValue;

                return 0;
            }
            set
            {
                if (_progress != null) _progress.minValue = value;
            }
        }

        public float ProgressMax
        {
            get
            {
                if (_progress != null) return _progress.maxValue;

                return 0;
            }
            set
            {
                if (_progress != null) _progress.maxValue = value;
            }
        }

        /// <summary>
        /// The level slider's value; it is set after min and max in SetData, so Unity's Slider
        /// clamps it against the new range.
        /// </summary>
        public float ProgressValue
        {
            get
            {
                if (_progress != null) return _progress.value;
                return 0;
            }
            set
            {
                if (_progress != null) _progress.value = value;
            }
        }

        public string SliderText
        {
            get
            {
                if (_sliderText != null)
                    return _sliderText.text;
                return string.Empty;
            }
            set
            {
                if (_sliderText != null)
                    _sliderText.text = value;
            }
        }

        public string Title
        {
            get
            {
                if (_name != null)
                {
                    return _name.text;
                }
                return string.Empty;
            }
            set
            {
                if (_name != null)
                {
                    _name.text = value;
                }
            }
        }

        public AsyncSprite Image
        {
            get
            {
                if (_image != null) return AsyncImageUtils.GetSprite(_image);

                return null;
            }
            set
            {
                if (_image != null) AsyncImageUtils.SetSprite(_image, value);
            }

        }

        public AsyncSprite ImageMini
        {
            get
            {
                if (_imageMini != null) return AsyncImageUtils.GetSprite(_imageMini);

                return null;
            }
            set { if (_imageMini != null) AsyncImageUtils.SetSprite(_imageMini, value); }
        }

        public bool ShowImageMini
        {
            get
            {
                // Uses activeSelf, so the flag still reads true when a parent object is inactive.
                if (_imageMini != null) return _imageMini.gameObject.activeSelf;

                return false;
            }
            set
            {
                if (_imageMini != null)
                    _imageMini.gameObject.SetActive(value);
            }
        }

        public bool ResearchProgressFX
        {
            get
            {
                if (_researchProgress != null) return _researchProgress.activeSelf;

                return false;
            }
            set
            {
                if (_researchProgress != null) _researchProgress.SetActive(value);
            }
        }

        public bool ResearchCompleteFX
        {
            get
            {
                if (_researchComplete != null) return _researchComplete.activeSelf;

                return false;
            }
            set
            {
                if (_researchComplete != null) _researchComplete.SetActive(value);
            }
        }

        /// <summary>
        /// Toggles the level slider (_progress); ShowResearchSlider toggles the separate research
        /// timer slider.
        /// </summary>
        public bool ShowLevelProgress
        {
            get
            {
                if (_progress != null)
                    return _progress.gameObject.activeSelf;
                return false;
            }
            set
            {
                if (_progress != null)
                    _progress.gameObject.SetActive(value);
            }
        }

        public bool ShowResearchSlider
        {
            get
            {
                if (_researchProgressSlider != null)
                    return _researchProgressSlider.gameObject.activeSelf;
                return false;
            }
            set
            {
                if (_researchProgressSlider != null)
                    _researchProgressSlider.gameObject.SetActive(value);
            }
        }

        private Vector2 Size
        {
            get
            {
                if (_button != null)
                {
                    RectTransform rect = _button.GetComponent<RectTransform>();
                    if (rect != null)
                    {
                        // The size in the rect's local units, before any parent scaling.
                        return rect.rect.size;
                    }
                }
                return Vector2.zero;
            }
        }

        #endregion

        /// <summary>
        /// Expects data and both of its connection lists to be non-null; a null throws at data.id
        /// or in the foreach loops. The final state is the level slider shown, and the research
        /// slider and both effects hidden.
        /// </summary>
        public void SetData(LeafData data)
        {
            if (ImageMini == null)
            {
                ShowImageMini = true;
            }

            Data = data;
            Id = data.id;
            Title = data.name;
            Image = data.image;
            ImageMini = data.icon;
            ProgressMin = 0;
            ProgressMax = data.maxLevel;
            ProgressValue = data.level;
            // The C# literal " \\ " is a space, one backslash and a space, so level 3 of 5 gives a
            // range of 0..5, a value of 3 and the text "3 \ 5".
            SliderText = data.level + " \\ " + data.maxLevel;
            // Clearing first matters for a reused view: a node that had Left and Top lines and now
            // lists only Top ends with Left hidden.
            ClearConnections();
            ActivateConnections(data.connectionLines);
            ActivateDots(data.connectionDots);
            Enabled = data.enabled;
            ShowImageMini = data.showIcon;
            ShowLevelProgress = true;
            // SetResearchProgress only updates values and never shows the research slider, so that
            // slider stays hidden until something sets ShowResearchSlider.
            ShowResearchSlider = false;
            ResearchProgressFX = false;
            ResearchCompleteFX = false;
        }

        public void Dispose()
        {
            // Id becomes -1, so a click before the next SetData would report -1. Image and
            // ImageMini are left as they were, and the registered lines and dots maps are kept.
            Data = null;
            Id = -1;
            Title = string.Empty;
            ProgressMin = 0;
            ProgressMax = 0;
            ProgressValue = 0;
            SliderText = string.Empty;
            ShowImageMini = true;
            Enabled = true;
            ClearConnections();
            ResearchProgressFX = false;
            ShowLevelProgress = false;
            ShowResearchSlider = false;
            ResearchCompleteFX = false;

            _onItemClick.RemoveAll();
        }

        /// <summary>
        /// The range is set before the value, so Unity's Slider clamps the value against the new
        /// bounds, not the old ones.
        /// </summary>
        public void SetResearchProgress(float min, float max, float value, string text)
        {
            if (_researchProgressSlider != null)
            {
                _researchProgressSlider.minValue = min;
                _researchProgressSlider.maxValue = max;
                _researchProgressSlider.value = value;
            }
            if (_researchProgressSliderText != null)
            {
                _researchProgressSliderText.text = text;
            }
        }

        #region privates
        private void OnItemCkick()
        {
            _onItemClick.Invoke(_id);
        }
        /// <summary>
        /// Hides every registered line and dot, not only those the previous data turned on.
        /// </summary>
        private void ClearConnections()
        {
            foreach (var connectionLines in _connectionDictionary)
            {
                ActiveContainer(connectionLines.Key, false);
            }
            foreach (var connectionDots in _dotDictionary)
            {
                ActiveDot(connectionDots.Key, false);
            }
        }
        private void ActivateConnections(List<ConnectionLinesType> data)
        {
            foreach (ConnectionLinesType type in data)
            {
                ActiveContainer(type, true);
            }
        }

        private void ActivateDots(List<ConnectionDotsType> data)
        {
            foreach (ConnectionDotsType type in data)
            {
                ActiveDot(type, true);
            }
        }
    
        private void Register()
        {
            RegisterContainer(ConnectionLinesType.Left, _leftConnection);
            RegisterContainer(ConnectionLinesType.Right, _rightConnection);
            RegisterContainer(ConnectionLinesType.Top, _topConnection);
            RegisterContainer(ConnectionLinesType.TopLeft, _topLeftConnection);
            RegisterContainer(ConnectionLinesType.TopRight, _topRightConnection);
            RegisterContainer(ConnectionLinesType.TopLeftLarge, _topLeftLargeConnection);
            RegisterContainer(ConnectionLinesType.TopRightLarge, _topRightLargeConnection);
            RegisterContainer(ConnectionLinesType.TopLargeLeft, _topLargeLeftConnection);
            RegisterContainer(ConnectionLinesType.TopLargeRight, _topLargeRightConnection);
            RegisterContainer(ConnectionLinesType.TopLargeTop, _topLargeTopConnection);

            RegisterDot(ConnectionDotsType.Top, _topDot);
            RegisterDot(ConnectionDotsType.Right, _rightDot);
            RegisterDot(ConnectionDotsType.Left, _leftDot);
            RegisterDot(ConnectionDotsType.Bottom, _bottomDot);
        }

        private void RegisterContainer(ConnectionLinesType type, GameObject container)
        {
            _connectionDictionary.Add(type, container);
        }
        private void RegisterDot(ConnectionDotsType type, GameObject container)
        {
            _dotDictionary.Add(type, container);
        }

        private void ActiveContainer(ConnectionLinesType type, bool value)
        {
            GameObject result;
            // An enum value with no entry, or with an unassigned GameObject, is skipped here
            // without logging.
            _connectionDictionary.TryGetValue(type, out result);

            if (result == null)
            {
                return;
            }

            result.SetActive(value);
        }

        private void ActiveDot(ConnectionDotsType type, bool value)
        {
            GameObject result;
            _dotDictionary.TryGetValue(type, out result);

            // Unlike lines, a missing dot is logged with its type and the card Id before
            // returning.
            if (result == null)
            {
                Log.Exception(new NullReferenceException("no container for type " + type + " card Id: " + Id));
                return;
            }

            result.SetActive(value);
        }

        #endregion
    }
    }
