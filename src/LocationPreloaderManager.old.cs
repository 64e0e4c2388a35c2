/*
 * Tracks a preloader's visibility flags and raises events around preloader and cloud transitions,
 * driven by PreloaderTrackerManager completion or a location's LoaderInfo. Initialize marks the
 * preloader as started, subscribes to location selection and picks a random hint once localization
 * is ready. HandleLoading waits either on the location's LoaderInfo (when _loadingCount is above
 * 1) or on the tracker. Both paths end in HidePreloaderByLocationLoaded, which acts once per show.
 * ShowClouds closes the clouds and can park an action that OnCloudClose later invokes;
 * SetActive(false) reopens that gate.
 */
using System;
using UnityEngine;
using Locations;
using CameraController.Logic;
using Injection;
using Pirates.Managers;
using MVC.Unity;

public class LocationPreloaderManager_old : Managers.Manager
{
    #region Fields

    [Inject]
    private PreloaderTrackerManager _trackerManager;
    [Inject]
    private LocalizationManager _localizationManager;

    [SerializeField]
    private LocationModel _locationModel;

    private CameraController.Logic.CameraController _cameraController;
    private Location _currentLocation;

    /// <summary>
    /// OpenLock raises this when _loadingCount is not 1, and OnFirstPreloaderEnd when it is 1.
    /// </summary>
    public event Action OnReloadPreloaderEnd;
    public event Action OnFirstPreloaderEnd;

    public event Action OnCloudsOpen;
    public event Action OnCloudsClose;

    /// <summary>
    /// Action parked by ShowClouds(Action) and run by OnCloudClose; running it does not clear it.
    /// </summary>
    private System.Action _loadDelegate;
    private int _loadingCount;

    /// <summary>
    /// Set while the clouds are closed; it blocks repeated ShowClouds calls until SetActive(false)
    /// clears it.
    /// </summary>
    private bool _isCloudPreloaderClose;

    /// <summary>
    /// True from Initialize until OpenLock runs with a camera controller; exposed as
    /// IsPreloaderOpen.
    /// </summary>
    private bool _isPreloaderStart;
    /// <summary>
    /// Guards HidePreloaderByLocationLoaded so the hide runs once per show; CheckPreloder also sets
    /// it.
    /// </summary>
    private bool _isHidPreloader;
    private bool _preloaderTextLock;

    private void OnReloadPreloaderEndHandler()
    {
        if (OnReloadPreloaderEnd != null)
        {
            OnReloadPreloaderEnd();
        }
    }

    private void OnFirstPreloaderEndHandler()
    {
        if (OnFirstPreloaderEnd != null)
        {
            OnFirstPreloaderEnd();
        }
    }

    public void OnCloudsOpenHandler()
    {
        if (OnCloudsOpen != null)
        {
            OnCloudsOpen();
        }
    }

    public void OnCloudsCloseHandler()
    {
        if (OnCloudsClose != null)
        {
            OnCloudsClose();
        }
    }
    #endregion

    #region Settings

    [SerializeField]
    private bool _isEnabled = true;
    /// <summary>
    /// Range attributes limit these inspector values to sliders from 0 to 1 and from 1 to 10.
    /// </summary>
    [Range(0f, 1f)]
    [SerializeField]
    private float _fakeStartValue = 0.01f;
    [Range(1f, 10f)]
    [SerializeField]
    private float _checkTime = 5f;
    [Range(1f, 10f)]
    [SerializeField]
    private float _changeTime = 5f;

    private float _timeToCloseCloud = 1f;
    private float _timeDelayCameraFlyEffect = 0.5f;
    private float _timeToCameraFly = 0.5f;
    #endregion

    #region Properties

    public bool IsPreloaderOpen
    {
        get { return _isPreloaderStart; }
    }

    #endregion

    #region Constructors

    private void OnDestroy()
    {
        if (_locationModel)
        {
            _locationModel.SelectLocation -= LocationModelSelectLocation;
        }
    }
    #endregion

    #region Methods

    public void Initialize()
    {
        SetActive(true);
        _isHidPreloader = false;
        _isPreloaderStart = true;

        // OnDestroy removes this subscription.
        _locationModel.SelectLocation += LocationModelSelectLocation;

        InitPreloaderHints();
    }

    private int _hintMinValue = 1;
    private int _hintMaxValue = 66;

    #region Locations Loading Methods

    private void _trackerManager_PROGRESS(float percent)
    {
    }

    /// <summary>
    /// Both tracker handlers are detached before hiding, so later tracker events have no effect.
    /// </summary>
    private void _trackerManager_COMPLETED()
    {
        if (_trackerManager)
        {
            _trackerManager.PROGRESS -= _trackerManager_PROGRESS;
            _trackerManager.COMPLETED -= _trackerManager_COMPLETED;
        }
        HidePreloaderByLocationLoaded();
    }

    private void LoaderInfoProgressHandler(float percent)
    {

    }

    /// <summary>
    /// HandleLoading also calls this directly once the tracker has completed; _currentLocation may
    /// then be null, which the check covers.
    /// </summary>
    private void Location_LoaderInfo_LOADED()
    {
        if (_currentLocation)
        {
            _currentLocation.LoaderInfo.PROGRESS -= LoaderInfoProgressHandler;
            _currentLocation.LoaderInfo.LOADED -= Location_LoaderInfo_LOADED;
        }

        HidePreloaderByLocationLoaded();
    }

    private void LocationModelSelectLocation(Location obj)
    {
    }

    private void HandleLoading(Location location)
    {
        if (_isHidPreloader)
        {
            StartCamera();
            return;
        }

        if (!location)
        {
            SetActive(false);
            return;
        }

        _currentLocation = location;
        _cameraController = location.CurrentCameraController;

        // A _loadingCount above 1 means a reload. The location's own LoaderInfo decides, and an
        // already loaded location hides at once.
        if (_loadingCount > 1) //With preloader
        {
            if (_currentLocation.LoaderInfo.Loaded)
            {
                HidePreloaderByLocationLoaded();
            }
            else
            {
                // Location_LoaderInfo_LOADED removes PROGRESS and LOADED again, so each wait
                // subscribes once.
                _currentLocation.LoaderInfo.PROGRESS += LoaderInfoProgressHandler;
                _currentLocation.LoaderInfo.LOADED += Location_LoaderInfo_LOADED;
                _isHidPreloader = false;
            }
        }
        else if (_trackerManager != null)
        {
            if (_trackerManager.Completed)
            {
                Location_LoaderInfo_LOADED();
            }
            else
            {
                _isHidPreloader = false;
            }
        }
    }

    private void HidePreloaderByLocationLoaded()
    {
        if (!_isHidPreloader)
        {
            SetActive(false);
            _isHidPreloader = true;
        }
    }

    #endregion

    #region Events

    private void OnLocalizationChanged()
    {
        // Detaching first means only the first localization change sets the hint text.
        _localizationManager.LocalizationChanged -= OnLocalizationChanged;
        SetPreloaderText();
    }

    #endregion

    private void InitPreloaderHints()
    {
        if (_localizationManager == null)
        {
            return;
        }

        // If localization is already ready the hint is set now; otherwise OnLocalizationChanged
        // sets it on the first change.
        if (_localizationManager.Initialized)
        {
            SetPreloaderText();
        }
        else
        {
            _localizationManager.LocalizationChanged += OnLocalizationChanged;
        }
    }

    private void CheckPreloder()
    {
        SetActive(false);
        _isHidPreloader = true;
    }

    private void StartCamera()
    {
    }

    private void OpenLock()
    {
        if (_cameraController)
        {
            _cameraController.IsHudOpen = false;
            _isPreloaderStart = false;
        }

        // Mirrors the event split: the first load raises OnFirstPreloaderEnd and later ones raise
        // OnReloadPreloaderEnd.
        if (_loadingCount == 1)
        {
            OnFirstPreloaderEndHandler();
        }
        else
        {
            OnReloadPreloaderEndHandler();
        }
    }

    private void OnCloudClose()
    {
        if (_loadDelegate == null)
        {
            return;
        }

        if (_loadDelegate != null)
        {
            _loadDelegate.Invoke();
        }
    }

    private void SetPreloaderText()
    {
        SetPreloaderText(UnityEngine.Random.Range(_hintMinValue, _hintMaxValue));
    }

    private void SetPreloaderText(int index)
    {
        SetPreloaderText("help_" + (index < 10 ? "0" + index : index.ToString()));
    }

    private void SetPreloaderText(string key)
    {
    }

    public void SetActive(bool active)
    {
        // Only deactivation has an effect here; it clears the closed-clouds flag so ShowClouds can
        // run again.
        if (!active)
        {
            _isCloudPreloaderClose = false;
        }
    }

    public void ReStartPreloader()
    {
    }

    public void ShowClouds()
    {
        if (_isCloudPreloaderClose)
        {
            return;
        }
        _isCloudPreloaderClose = true;

        if (_cameraController)
        {
            _cameraController.IsHudOpen = true;
        }

        SetActive(true);
    }

    /// <summary>
    /// There are three cases. If the clouds are already closed, the action replaces any parked one
    /// and runs later. If _loadingCount is 0, it runs at once with no clouds. Otherwise the clouds
    /// close and the action waits for OnCloudClose.
    /// </summary>
    public void ShowClouds(System.Action action)
    {
        if (_isCloudPreloaderClose)
        {
            _loadDelegate = null;
            _loadDelegate = action;
            return;
        }

        if (_loadingCount == 0)
        {
            if (action != null)
            {
                action();
            }
            return;
        }

        _isCloudPreloaderClose = true;
        _loadDelegate = action;

        if (_cameraController)
        {
            _cameraController.IsHudOpen = true;
        }

        SetActive(true);
    }

    /// <summary>
    /// Uses the fixed key "help_00", which lies outside the 1 to 65 random range, and sets
    /// _preloaderTextLock.
    /// </summary>
    public void LoadingBaseInfo()
    {
        SetPreloaderText("help_00");
        _preloaderTextLock = true;
    }

    #endregion
}
