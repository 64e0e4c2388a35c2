/*
 * Holds the screen-space tooltip widgets and the controller for a building's tooltip.
 * LocationBuildingToolTipView loads the tooltip prefab. When VIEW_UPDATED reports it ready, the
 * controller takes its BublicToolTipView and fills in the localized name, level and hint. Each
 * late frame, it re-renders the text if the building's level changed. When the camera changed or
 * the building moved, it projects the building's top to the screen and positions, scales and fades
 * the tooltip, or shrinks it to zero scale when it is off screen. HealthToolTipView is the bar
 * widget that LocationHealthToolTip drives.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using CameraController.Logic;
using Injection;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI;

namespace Locations
{
    public sealed class BublicToolTipView : MonoBehaviour
    {
        [SerializeField]
        private Text _txtHint;
        [SerializeField]
        private Text _txtName;
        [SerializeField]
        private Text _txtLevel;
        [SerializeField]
        private Slider _sldProgress;
        [SerializeField]
        private AnimationCurve _animationCurve;

        private CanvasGroup _canvasGroup;
        private RectTransform _rectTransform;

        private float _heightDiff;
        /// <summary>
        /// Despite the names, _minScale is the larger bound: SetScale turns a curve output of 0
        /// into 0.1 and an output of 1 into 4.55.
        /// </summary>
        private float _minScale = 4.55f;
        private float _maxScale = 0.1f;

        private CanvasGroup CanvasGroup
        {
            get
            {
                if (!_canvasGroup)
                {
                    _canvasGroup = GetComponent<CanvasGroup>();
                }
                return _canvasGroup;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                if (!_rectTransform)
                {
                    _rectTransform = transform as RectTransform;
                }
                return _rectTransform;
            }
        }

        private void Start()
        {
            // Until Start runs, _heightDiff is 0, so SetScale returns _maxScale whatever the curve
            // gives.
            _heightDiff = _minScale - _maxScale;
        }
        public float Progress
        {
            set
            {
                _sldProgress.value = value;
            }
        }

        public Vector3 localScale
        {
            set
            {   
                transform.localScale = value;
            }
        }
        public Vector2 position
        {
            get
            {
                return (Vector2) transform.position;
            }

            set
            {
                transform.position = value;
            }
        }

        public float Height
        {
            get { return RectTransform ? RectTransform.sizeDelta.y : 0f; }
        }

        public float alpha
        {
            set
            {                
                if (CanvasGroup)
                {                    
                    CanvasGroup.alpha = value;                    
                }
            }
        }        
        
        public void SetData(string name, string level, string hint)
        {
            // A null or empty hint shows the name and level panel; any other hint shows the hint
            // panel instead. The progress slider is hidden in both cases.
            _txtHint.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(hint));
            _sldProgress.gameObject.SetActive(false);
            _txtName.transform.parent.gameObject.SetActive(string.IsNullOrEmpty(hint));
            _txtName.text = name;
            _txtLevel.text = level;
            _txtHint.text = hint;
        }

        public void SetScale(float val)
        {
            if (_animationCurve == null)
                return;

            // A curve value of 0.5 gives 0.1 + 4.45 * 0.5 = 2.325 for x and y; z stays 1.
            var scale = _maxScale + _heightDiff * _animationCurve.Evaluate(val);

            Vector3 resultScale = Vector3.one * scale;
            resultScale.z = 1;
            localScale = resultScale;
        }
    }

    public class HealthToolTipView : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private Text _value;

        [SerializeField]
        private Sprite _attackSprite;
        [SerializeField]
        private Sprite _defenceSprite;

        [SerializeField]
        private Image _progressFill;

        [SerializeField]
        private AnimationCurve _scaleCurve;

        private float _heightDiff;
        private float _minScale = 3f;
        private float _maxScale = 0.02f;

        public float Progress
        {
            get
            {
                return _slider.value;
            }
            set
            {
                _slider.value = value;
            }
        }

        public string Value
        {
            get
            {
                return _value.text;
            }
            set
            {
                _value.text = value;
            }
        }

        private void Start()
        {
            _heightDiff = _minScale - _maxScale;
        }

        public void SetSprite(bool isAttack)
        {
            if (_progressFill)
            {
                _progressFill.sprite = isAttack ? _attackSprite : _defenceSprite;
            }
        }

        public void UpdateScale(float val)
        {
            if (_scaleCurve == null)
                return;

            // The curve is sampled at 1 - val, so val 0 reads the curve's end and val 1 its start.
            // Outputs of 0 and 1 map to 0.02 and 3.
            var scale = _maxScale + _heightDiff * _scaleCurve.Evaluate(1f - val);

            Vector3 resultScale = Vector3.one * scale;
            resultScale.z = 1;
            transform.localScale = resultScale;
        }
    }

    public class LocationBuildingToolTipView : ViewLoader
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private LocationModel _locationModel;

        private BublicToolTipView _toolTip;
        private LocationBuilding _locationObject;
        private Transform _locationObjectTransform;
        private Vector3 _lastPos;
        private bool _invalid;
        private Camera _hudCamera;

        private string _name;
        private string _hint;
        private int _level;

        private float _offsetHeight = 2f;

        public CameraController.Logic.CameraController CameraController
        {
            get
            {
                if (_locationModel && _locationModel.Current && _locationModel.Current.CurrentCameraController)
                {
                    return _locationModel.Current.CurrentCameraController;
                }
                return null;
            }
        }

        public BuildingType BuildingType { get { return (BuildingType)_locationObject.Type; } }
        public int ObjectId { get { return _locationObject.ObjectId; } }

        public bool IsSelected
        {
            // True when no hint was given, which matches the name and level layout that SetData
            // picks.
            get { return string.IsNullOrEmpty(_hint); }
        }

        public void SetContent(LocationBuilding target, string hint)
        {
            // Removing the handler first stops repeated SetContent calls from subscribing it
            // twice.
            _localizationManager.LocalizationChanged -= OnLocalizationChanged;
            _localizationManager.LocalizationChanged += OnLocalizationChanged;
            _locationObject = target;
            _locationObjectTransform = target.transform;
            // Starting point for the move check in LateUpdate.
            _lastPos = _locationObjectTransform.localPosition;
            _hudCamera = target.Location.Camera;
            VIEW_UPDATED += OnViewUpdated;
            // Forces a full position pass on the first late frame after the view loads.
            _invalid = true;
            _hint = hint;
            _name = target.BuildingInfo.name;
            _level = target.Level;            
            LoadView("GUI/Prefabs/ToolTips/BuildingToolTip", false);
        }

        public override void Dispose()
        {
            _localizationManager.LocalizationChanged -= OnLocalizationChanged;
            _toolTip = null;
            _locationObject = null;
            _locationObjectTransform = null;
            _hudCamera = null;
            base.Dispose();
        }

        protected override void RemoveView()
        {
            base.RemoveView();
            // Clearing the reference makes LateUpdate return early until a new view is attached.
            _toolTip = null;
        }

        private void LateUpdate()
        {
            if (null == _toolTip || null == _locationObject || null == _locationObject.LocationObjecView)
                return;

            if (_locationObject.Level != _level)
            {
                _level = _locationObject.Level;
                UpdateData();
            }

            // Checks for movement only when no update is already pending, by comparing this
            // frame's local position with the last one. Any difference marks the tooltip for
            // repositioning.
            if (_invalid == false)
            {
                var pos = _locationObjectTransform.localPosition;
                _invalid = pos != _lastPos;
                _lastPos = pos;
            }
            
            if (_toolTip != null)
            {
                if (_locationObject.Location.CameraChanged || _invalid)
                {
                    var pos = _locationObject.PositionCenter;
                    // If building in repair mode and moving we should invalidate tooltip position
                    var viewportPoint = _hudCamera.WorldToViewportPoint(pos);
                    // Keeps placing the tooltip while the building's centre is up to 10% of the
                    // viewport past any edge, so it does not vanish the moment the centre leaves
                    // the screen.
                    const float errorRange = 0.1f;
                    var isVisible = (viewportPoint.x >= -errorRange && viewportPoint.x <= 1.0f + errorRange) &&
                                    (viewportPoint.y >= -errorRange && viewportPoint.y <= 1.0f + errorRange);

                    if (isVisible)
                    {

                        var screenPoint = (Vector3)RectTransformUtility.WorldToScreenPoint(_hudCamera, _locationObject.PositionCenter);                        

                        if (CameraController)
                        {
                            _toolTip.SetScale(CameraController.RelativeCameraHeight);
                        }
                        pos = _locationObject.PositionCenter;
                        // Raises the anchor from the building's centre by its model height, minus
                        // _offsetHeight (2 units).
                        pos.y += _locationObject.LocationObjecView.ModelHeight - _offsetHeight;
                        screenPoint = RectTransformUtility.WorldToScreenPoint(_hudCamera, pos);
                        _toolTip.position = screenPoint;

                        var cameraController = _locationObject.Location.CurrentCameraController;

                        var alphaval = 1f - cameraController.RelativeCameraHeight;

                        // The tooltip fades only near the top of the camera range. A relative
                        // height up to 0.7 keeps full opacity. At 0.85 the raw value is 0.15, so
                        // alpha is 0.15 / 0.3 = 0.5; at 1, alpha is 0.
                        alphaval = alphaval > 0.3f ? 1f : alphaval / 0.3f;
                        _toolTip.alpha = Mathf.Clamp01(alphaval);
                        // _invalid is cleared only after a visible pass, so an off-screen tooltip
                        // is projected again every frame until it comes back into view.
                        _invalid = false;
                    }
                    else
                    {
                        // Zero scale hides the tooltip; SetScale restores it on a visible pass
                        // when a camera controller is present.
                        _toolTip.localScale = Vector3.zero;
                    }
                }
            }
        }

        private void OnViewUpdated(ViewLoader viewLoader)
        {
            if (View)
            {
                // Detaches itself once the view exists; SetContent subscribes it again for the
                // next load.
                VIEW_UPDATED -= OnViewUpdated;
                _toolTip = View.GetComponent<BublicToolTipView>();
                _toolTip.Progress = 1f;
                UpdateData();
            }
        }

        private void OnLocalizationChanged()
        {
            UpdateData();
        }
        private void UpdateData()
        {
            if (_toolTip != null)
            {
                // Name and hint are localization keys. The level line is the localized Lvl label,
                // a colon and the number, so level 3 gives the label followed by ": 3".
                _toolTip.SetData(_localizationManager.Get(_name),
                            string.Format("{0}: {1}", _localizationManager.Get(UIText.Lvl), _level),
                            _localizationManager.Get(_hint));
            }
        }

    }
}
