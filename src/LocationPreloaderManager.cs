/*
 * Drives the loading screens around location loading. PreloaderTrackerManager events push progress
 * into the current LocationPreloader, a timer tick feeds it a download fraction from the prefab
 * manager, and loading and black-screen flags go to the cloud preloader. Each INITIALIZE resets
 * progress, hides the HUD, notification and window layers, and shows the first preloader, loading
 * it from a prefab when none is assigned. COMPLETED reverses that: it restores the layers, shows
 * the current location, destroys the first preloader and makes the cloud preloader current. All
 * handlers share _progress and _currentPreloader, so a preloader that arrives late is synced from
 * _progress.
 */
using Context;
using Injection;
using Locations;
using MVC.Initializations;
using MVC.Unity;
using Pirates.Managers;
using System;
using UnityEngine;
using Common.Utilities;
using Pirates;

public class LocationPreloaderManager : MonoBehaviour, MVC.Configurations.IConfigurable
{
    /// <summary>
    /// Resource key passed to IPrefabManager.Get when no first preloader is assigned in the
    /// inspector.
    /// </summary>
    private const string kPreloaderPrefabPath = "GUI/Preloader/Prefab/Preloader - ThePirates";

    #region Fileds

    [SerializeField]
    private LocationPreloader _firstPreloader;
    [SerializeField]
    private LocationPreloader _cloudPreloader;
    [SerializeField]
    private Canvas _mainCanvas;

    [Space]
    [SerializeField]
    private bool _isHideFirstPreloader;

    [Inject]
    private LocationModel _locationModel;
    [Inject]
    private PreloaderTrackerManager _preloaderTrackerManager;
    [Inject]
    private LocalizationManager _localizationManager;
    [Inject]
    private IPrefabManager _prefabManager;
    [Inject]
    private IUILayers _layers;
    [Inject]
    private Managers.ITimer _timer;


    /// <summary>
    /// Counts SelectLocation calls; only the first one shows the first preloader.
    /// </summary>
    private int _loadingNum;
    private LocationPreloader _currentPreloader;
    /// <summary>
    /// Last reported progress in 0..1. INITIALIZE resets it to 0 and COMPLETED forces it to 1,
    /// which also stops a late-loaded preloader from being created.
    /// </summary>
    private float _progress;

    #endregion

    #region Properties
    /// <summary>
    /// Bounds for Random.Range(int, int), whose upper bound is exclusive, so hint indices run from
    /// 1 to 65.
    /// </summary>
    private int _hintMinValue = 1;
    private int _hintMaxValue = 66;
    #endregion

    #region Unity methods
    private void OnDestroy()
    {
        if (_locationModel)
        {
            _locationModel.SelectLocation -= SelectLocation;
        }
        if (_preloaderTrackerManager)
        {
            _preloaderTrackerManager.LOADING_SHOWED -= PreloaderTrackerManagerOnLoadingShowed;
            _preloaderTrackerManager.BLACK_SCREEN_SHOWED -= PreloaderTrackerManagerOnBlackScreenShowed;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Write-only switch for the HUD, notification and window layers; INITIALIZE turns them off for
    /// loading and COMPLETED turns them back on.
    /// </summary>
    private bool EnableLayers
    {
        set
        {
            UILayer[] UILayers = new[]
            {
                UILayer.HUD,
                UILayer.NOTIFICATION,
                UILayer.WINDOWS
            };
            foreach (UILayer UILayer in UILayers)
            {
                var HUDLayer = _layers.GetLayer(UILayer);
                HUDLayer.Enabled = value;
            }
        }
    }

    /// <summary>
    /// Ends a load. The tick and progress handlers are dropped here, but the INITIALIZE
    /// subscription made in Config stays, so a later INITIALIZE starts a new cycle.
    /// </summary>
    private void COMPLETED()
    {
        _timer.TICK -= TimerOnTick;

        _progress = 1f;
        EnableLayers = true;

        if (_preloaderTrackerManager)
        {
            _preloaderTrackerManager.PROGRESS -= PROGRESS;
            _preloaderTrackerManager.COMPLETED -= COMPLETED;
        }

        if (_locationModel != null && null != _locationModel.Current)
        {
            // Undoes the hiding that SelectLocation applies while tracking is incomplete.
            _locationModel.Current.Visible = true;
        }

        // Unity's bool test is false for a destroyed object, so this runs once. Nulling the field
        // makes the next INITIALIZE load the prefab instead.
        if (_firstPreloader)
        {
            UnityEngine.Object.Destroy(_firstPreloader.gameObject);
            _firstPreloader = null;
        }

        _currentPreloader = _cloudPreloader;
    }

    private void INITIALIZE()
    {
        _progress = 0f;
        _currentPreloader = _firstPreloader;

        if (_cloudPreloader)
        {
            _cloudPreloader.HideLoading();
        }

        EnableLayers = false;

        if (_currentPreloader)
        {
            _currentPreloader.Initialize();
        }
        else
        {
            LoadPreloader();
        }

        if (_preloaderTrackerManager)
        {
            // Removing before adding keeps each handler attached once, even though Config already
            // added PROGRESS and COMPLETED and INITIALIZE may fire repeatedly.
            _preloaderTrackerManager.PROGRESS -= PROGRESS;
            _preloaderTrackerManager.COMPLETED -= COMPLETED;

            _preloaderTrackerManager.LOADING_SHOWED -= PreloaderTrackerManagerOnLoadingShowed;
            _preloaderTrackerManager.BLACK_SCREEN_SHOWED -= PreloaderTrackerManagerOnBlackScreenShowed;

            // The timer tick is attached only when a tracker exists, so without one no download
            // progress is shown.
            _timer.TICK -= TimerOnTick;

            _preloaderTrackerManager.PROGRESS += PROGRESS;
            _preloaderTrackerManager.COMPLETED += COMPLETED;

            _preloaderTrackerManager.LOADING_SHOWED += PreloaderTrackerManagerOnLoadingShowed;
            _preloaderTrackerManager.BLACK_SCREEN_SHOWED += PreloaderTrackerManagerOnBlackScreenShowed;

            _timer.TICK += TimerOnTick;
        }
    }

    /// <summary>
    /// Covers a prefab that is already finished, handled at once, and one still loading, handled
    /// when COMPLETE fires.
    /// </summary>
    private void LoadPreloader()
    {
        var asset = _prefabManager.Get(kPreloaderPrefabPath);
        if (asset == null)
        {
            return;
        }

        if (asset.IsCompleted || asset.IsError)
        {
            AssetResultCompleted(asset);
        }
        else
        {
            asset.COMPLETE += AssetResultCompleted;
        }
    }

    private void AssetResultCompleted(PrefabResult asset)
    {
        // Unsubscribing is harmless when LoadPreloader calls this directly, and it prevents a
        // second callback when the event calls it.
        asset.COMPLETE -= AssetResultCompleted;

        // If loading finished before the prefab arrived (_progress at 1), no preloader is created,
        // because COMPLETED has already torn the first one down.
        if (asset.IsError || _progress >= 1f)
        {
            return;
        }

        if (!asset.IsError)
        {
            _firstPreloader = asset.Instantiate().GetComponent<LocationPreloader>();
        }
        else
        {
            _firstPreloader = new GameObject("Preloader").AddComponent<LocationPreloader>(); 
        }
        
        _firstPreloader.Initialize();
        // Catches the new preloader up to progress reported while the prefab loaded, e.g. 0.4 if
        // PROGRESS(0.4) came first.
        _firstPreloader.SetProgressValue(_progress);

        _currentPreloader = _firstPreloader;
    }

    private void PROGRESS(float val)
    {
        _progress = val;

        if (_currentPreloader)
        {
            _currentPreloader.SetProgressValue(val);
        }
    }

    private void SelectLocation(Location location)
    {
        _loadingNum++;

        // Keeps the location hidden behind the preloader until COMPLETED sets Visible back to
        // true.
        if (null != location && !_preloaderTrackerManager.Completed)
        {
            location.Visible = false;
        }

        if (_loadingNum == 1)
        {
            _currentPreloader = _firstPreloader;
            if (_currentPreloader)
            {
                // The inspector flag _isHideFirstPreloader deactivates the first preloader while
                // progress and completion still flow to it.
                _currentPreloader.gameObject.SetActive(!_isHideFirstPreloader);
            }
        }
        else
        {
            LOADING(null);
        }
    }

    private void TimerOnTick()
    {
        if (null != _currentPreloader)
        {
            var cnt = 0;
            var progress = 0f;
            foreach (var item in _prefabManager.Loading)
            {
                cnt++;
                progress += item.Progress;
            }
            foreach (var item in _prefabManager.Used)
            {
                cnt++;
                progress++;
            }

            // Averages loading items (their own progress) with used items (counted as 1); with 7
            // or fewer entries the value stays 0. Example: 3 items loading at 0.5 and 6 used give
            // cnt 9 and (1.5 + 6) / 9 ≈ 0.83.
            progress = cnt > 7 ? progress / cnt : 0f;

            _currentPreloader.SetDownloadProgressValue(progress);
        }
    }

    private void SetPreloaderText()
    {
        SetPreloaderText(UnityEngine.Random.Range(_hintMinValue, _hintMaxValue));
    }

    private void SetPreloaderText(int index)
    {
        // Pads to two digits: index 7 gives "help_07" and index 23 gives "help_23".
        SetPreloaderText("help_" + (index < 10 ? "0" + index : index.ToString()));
    }

    private void SetPreloaderText(string key)
    {
    }

    private void LOADING(PrefabResult obj)
    {
        if (_currentPreloader != _cloudPreloader || !_cloudPreloader)
        {
            return;
        }
    }
    
    /// <summary>
    /// Only the cloud preloader shows the loading indicator; without one the flag is ignored.
    /// </summary>
    private void PreloaderTrackerManagerOnLoadingShowed(bool isShowed)
    {
        if (null == _cloudPreloader)
        {
            return;
        }

        if (isShowed)
        {
            _cloudPreloader.ShowLoading();
        }
        else
        {
           _cloudPreloader.HideLoading();
        }
    }

    private void PreloaderTrackerManagerOnBlackScreenShowed(bool isShowed)
    {
        if (null == _cloudPreloader)
        {
            return;
        }

        if (isShowed)
        {
            _cloudPreloader.ShowBlackScreen();
        }
        else
        {
            _cloudPreloader.HideBlackScreen();
        }
    }
    #endregion

    #region Configurable implementation
    /// <summary>
    /// Each injected field is null-checked before subscribing, so a missing service just skips its
    /// wiring.
    /// </summary>
    public void Config(IContext context)
    {
        if (_locationModel)
        {
            _locationModel.SelectLocation += SelectLocation;
        }
        if (_preloaderTrackerManager)
        {
            _preloaderTrackerManager.PROGRESS += PROGRESS;
            _preloaderTrackerManager.COMPLETED += COMPLETED;
            _preloaderTrackerManager.INITIALIZE += INITIALIZE;
        }

        SetPreloaderText();
    }
    #endregion
}
