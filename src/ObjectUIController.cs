/*
 * Base for world-space UI attached to a scene object: its controls start hidden in Awake and are
 * turned to the camera's direction in Start. A single static main instance, the first to enable or
 * to call CameraHeightHandler, derives a camera-height fade range from the CameraController's
 * maximum height. Subclasses implement ShowLiveUI and ShowUpgradeUI and may set
 * timeToTunrOffLifeUI, which LateUpdate clears once it has passed. Dispose stops coroutines, hides
 * the controls and frees the main slot.
 */
using System;
using UnityEngine;
using Common.Utilities;

public abstract class ObjectUIController : MonoBehaviour, IDisposable
{
    [SerializeField]
    protected GameObject[] _controllsWrapper;

    [Range(0.5f, 3f)]
    [SerializeField]
    protected float _animationFadeTime = 1.0f;

    [Range(0.5f, 3f)]
    [SerializeField]
    protected float timeToShowLifeUI = 5f;

    [SerializeField]
    private ProgressBarAddon _progressBarAddon;
    protected Camera _viewCamera;

    protected Locations.Location _location;
    protected float _height;
    protected bool isHiden = false;

    /// <summary>
    /// Absolute Time.time deadline; null means none is pending.
    /// </summary>
    protected float? timeToTunrOffLifeUI = null;
    protected float _coroutineTime;

    private float _wholeDistance;
    private float _deadZoneHeight;
    private float _cameraZoomThreshold = 1f;
    private float _previousCameraHeight;
    private float _maxCameraHeight;
    private bool _isSetedMaxValue;

    #region Public Properties
    public bool IsHiden
    {
        get { return this.isHiden; }
        set
        {
            this.isHiden = value;
            gameObject.SetActive(!isHiden);
        }
    }

    public bool IsEnemy
    {
        set
        {
            if (this._progressBarAddon)
                this._progressBarAddon.IsEnemy = value;
        }
    }

    public float Height
    {
        get { return this._height; }
        set
        {
            this._height = value;
            var postion = this.transform.localPosition;
            // Only the local Y changes.
            postion.y = this._height;
            this.transform.localPosition = postion;
        }
    }
    #endregion

    #region Private Properties
    /// <summary>
    /// Gives 1 at or below the dead zone, 0 at or above MaxCameraHeight, and is linear between.
    /// With OnEnable's values for a maximum of 400 (top 380, distance 170, dead zone 210), a camera
    /// at 300 gives 80 / 170, about 0.47.
    /// </summary>
    private float CurrentAlpha
    {
        get
        {
            if (_viewCamera.transform.position.y <= this._deadZoneHeight)
                return 1f;
            if (_viewCamera.transform.position.y >= this.MaxCameraHeight)
                return 0f;
            return (this.MaxCameraHeight - _viewCamera.transform.position.y) / this._wholeDistance;
        }
    }
    private static ObjectUIController _mainObjUIController;
    #endregion

    /// <summary>
    /// First use with a camera carrying a CameraController caches its maximum less 10 and derives
    /// the range; each return subtracts another 10. Without a camera or controller it returns 330
    /// and caches nothing. Example: a maximum of 400 caches 390, sets the distance to (390 - 40) /
    /// 2 = 175 and the dead zone to 215, and returns 380.
    /// </summary>
    private float MaxCameraHeight
    {
        get
        {
            if (this._isSetedMaxValue)
            {
                return this._maxCameraHeight - 10f;
            }
            else
            {
                if (!this._viewCamera)
                    return 330f;
                CameraController.Logic.CameraController cameraController = this._viewCamera.GetComponent<CameraController.Logic.CameraController>();
                if (!cameraController)
                    return 330f;
                this._maxCameraHeight = cameraController.MaxCameraHeight - 10f;
                this._wholeDistance = (this._maxCameraHeight - 40f) / 2f;
                this._deadZoneHeight = 40f + this._wholeDistance;
                this._isSetedMaxValue = true;
                return this._maxCameraHeight - 10f;
            }
        }
    }

    #region Mono Methods

    protected void Awake()
    {
        HideAllControlls();
    }

    protected virtual void OnEnable()
    {
        // Recomputes the range from the returned height, replacing the getter's values: 380 gives
        // 170 and 210; with no camera yet, 330 gives 145 and 185.
        if (!_mainObjUIController)
        {
            _mainObjUIController = this;
            this._wholeDistance = (MaxCameraHeight - 40f) / 2f;
            this._deadZoneHeight = 40f + this._wholeDistance;
        }
    }

    protected virtual void Start()
    {
        this.SetOnCameraViewDirection();
    }

    protected virtual void LateUpdate()
    {
        if (timeToTunrOffLifeUI != null && Time.time > timeToTunrOffLifeUI)
            timeToTunrOffLifeUI = null;
    }

    #endregion

    protected void CameraHeightHandler()
    {
        // Only the main instance goes on to track camera height.
        if (!_mainObjUIController)
            _mainObjUIController = this;
        if (_mainObjUIController != this)
            return;

        // Moves under one unit are not recorded while the camera can move or the range is cached.
        if (Mathf.Abs(_viewCamera.transform.position.y - this._previousCameraHeight) < _cameraZoomThreshold)
        {
            if (CameraController.View.CameraBase.CanCamMove || this._isSetedMaxValue)
                return;
        }
        this._previousCameraHeight = _viewCamera.transform.position.y;
    }

    protected void SetOnCameraViewDirection()
    {
        // Falls back to Camera.main when SetCamera supplied none.
        if (this._viewCamera == null)
            _viewCamera = Camera.main;

        if (!_viewCamera)
            return;
        if (_controllsWrapper == null)
            return;

        foreach (var i in _controllsWrapper)
        {
            if (!i)
                continue;
            // Each control takes the camera's forward vector, so all of them face the same way as
            // the view.
            i.transform.forward = _viewCamera.transform.forward;
        }
    }

    public virtual void Dispose()
    {
        this.StopAllCoroutines();
        HideAllControlls();
        // Lets the next instance to enable or call CameraHeightHandler become main.
        if (_mainObjUIController == this)
            _mainObjUIController = null;
    }

    protected void AnimateShow(GameObject obj, bool show, bool flagIn = true)
    {
        // Showing only activates the object.
        if (show)
            StartFadeIn(obj, flagIn);
        else
            obj.SetActive(false);
    }

    private void StartFadeIn(GameObject obj, bool flagIn = true)
    {
        obj.SetActive(true);
       
        return;
    }
    protected void ShowProgress(float value)
    {
        value = Mathf.Clamp01(value);
    }

    public void SetProgressNormallView()
    {
        // Does nothing when no progress bar addon is assigned.
        if (!this._progressBarAddon)
            return;
        this._progressBarAddon.SetNormalView();
    }

    public void SetCamera(Camera viewCamera)
    {
        if (viewCamera == null)
        {
            Logger.Log("Camera not found. Using Camera.main");
            viewCamera = Camera.main;
        }
        this._viewCamera = viewCamera;
    }

    public virtual void HideAllControlls()
    {
        if (_controllsWrapper == null)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "Controlls wrapper is null");
            return;
        }

        foreach (GameObject obj in _controllsWrapper)
        {
            if (obj != null)
                obj.SetActive(false);
        }
    }

    public abstract void ShowLiveUI(float totalTime, float remainingTime);
    public abstract void ShowUpgradeUI(float totalTime, float remainingTime, Sprite sprite = null);
}
