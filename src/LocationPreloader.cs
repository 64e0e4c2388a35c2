/*
 * Drives the loading screen. It shows a progress slider that only moves forward and is fed both by
 * a per-frame fake-progress coroutine and by outside callers. It runs a cloud close/open animation
 * sequence guarded by a busy flag, and toggles a spinner that can also act as an opaque black
 * screen. It shows elapsed seconds since the type was first initialized, and mutes its audio
 * sources according to a stored preference.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class LocationPreloader : MonoBehaviour
{
    /// <summary>
    /// Static initializer, so this is set once when the type is first initialized and shared by
    /// every instance; Update measures elapsed time from it.
    /// </summary>
    public static readonly DateTime StartTime=DateTime.Now;

    #region editor variables
#pragma warning disable 0414, 0649
    // Слайдер загрузки
    [SerializeField]
    private Slider _progressSlider;
    
    [SerializeField]
    private Text _downloadProgressTitle;

    [SerializeField]
    private Text _downloadProgressValue;
    
    // Аниматор облаков
    [SerializeField] private Animator _cloudAnimator;
    
    /// <summary>
    /// True from CloseClouds until OnOpenCloudEnd; while set, further CloseClouds calls are
    /// ignored.
    /// </summary>
    [SerializeField] private bool _isCloudsInProgress;

    #endregion editor variables
    
    [SerializeField]
    private GameObject _goLoadingSpinner;

    [SerializeField]
    private Text _txtTimeFromStart;

    [SerializeField]
    private bool _isNeedToUpdate;
    
    private float _progressValue;
    
    /// <summary>
    /// Added once per frame by SetNewProgressValue; reaching the cap of 0.94 takes about 188 frames
    /// (0.94 / 0.005).
    /// </summary>
    private float _fakeProgressSpeed = 0.005f;
    private float _fakeMaxProgress = 0.94f;
    
    
    #region trigger
    
    private string _triggerOpen = "open";
    private string _triggerJustClose = "justClose";
    private string _triggerJustOpen = "justOpen";
    
    private string _triggerClose = "close";
    #endregion
    
    /// <summary>
    /// StopAllCoroutines first, so a second call does not leave two fake-progress loops running.
    /// The loop is only started when the object is active in the hierarchy, because Unity cannot
    /// start a coroutine on an inactive object.
    /// </summary>
    public void Initialize()
    {
        StopAllCoroutines();

        if(_progressSlider)
            _progressSlider.value = 0;

        if (_cloudAnimator)
        {
            _cloudAnimator.speed = 2f;
        }

        if (_progressSlider)
        {
            _progressSlider.value = 0.05f;
        }

        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            StartCoroutine(SetNewProgressValue());
        }
    }

    /// <summary>
    /// Only ever raises the slider: a value below the current one is ignored. For example, after
    /// Initialize sets 0.05, fake steps of 0.005 through 0.045 leave it unchanged.
    /// </summary>
    public void SetProgressValue(float val)
    {
        if (!_progressSlider)
            return;
        if (_progressSlider.value > val)
            return;

        if (_progressSlider)
        {
            _progressSlider.value = val;
        }
    }

    public void SetTimeFromStart(string value)
    {
        if (_txtTimeFromStart)
        {
            _txtTimeFromStart.gameObject.SetActive(true);
            _txtTimeFromStart.text = value;
        }
    }

    public void SetDownloadProgressValue(float val)
    {
        if (_downloadProgressValue)
        {
            _downloadProgressValue.gameObject.SetActive(true);
            // Zero shows the initialization text; otherwise the fraction is shown as a percent
            // with two decimals, so 0.4567 becomes "Loading 45.67%".
            string progresSting = val == 0f ? "Initialization" : string.Format("Loading {0:N2}%", val * 100);

            _downloadProgressValue.text = progresSting;
        }
    }

    public void CloseClouds()
    {
        if (!_cloudAnimator || _isCloudsInProgress)
            return;

        _isCloudsInProgress = true;
        
        if (_cloudAnimator)
        {
            _cloudAnimator.SetTrigger(_triggerClose);
        }
    }

    /// <summary>
    /// Second step of the sequence: once the close animation has ended, this fires the open
    /// trigger; the busy flag stays set until OnOpenCloudEnd.
    /// </summary>
    public void OnCloseCloudEnd()
    {
        if (_cloudAnimator)
        {
            _cloudAnimator.SetTrigger(_triggerOpen);
        }
    }

    public void OnOpenCloudEnd()
    {
        _isCloudsInProgress = false;
    }

    public void ShowLoading()
    {
        if (_goLoadingSpinner)
            _goLoadingSpinner.SetActive(true);
    }

    public void HideLoading()
    {
        if (_goLoadingSpinner)
            _goLoadingSpinner.SetActive(false);
    }
    /// <summary>
    /// Black at about 30% alpha; HideBlackScreen sets the spinner image to this colour before
    /// hiding it.
    /// </summary>
    private static readonly Color kGreyColor = new Color(0f,0f,0f, 0.298039222f);
    /// <summary>
    /// Expects an Image on the spinner object and at least one child. It hides the first child and
    /// makes the backdrop opaque black; HideBlackScreen undoes both.
    /// </summary>
    public void ShowBlackScreen()
    {
        if (_goLoadingSpinner)
        {
            ShowLoading();
            _goLoadingSpinner.GetComponent<Image>().color = Color.black;
            _goLoadingSpinner.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void HideBlackScreen()
    {
        if (_goLoadingSpinner)
        {
            _goLoadingSpinner.transform.GetChild(0).gameObject.SetActive(true);
            _goLoadingSpinner.GetComponent<Image>().color = kGreyColor;
            _goLoadingSpinner.SetActive(false);
        }
    }

    #region MonoBehaviour
    

    void Awake()
    {
        AudioSource[] audioSources = this.GetComponents<AudioSource>();

        foreach (AudioSource source in audioSources)
        {
            // A missing key defaults to 1, so audio is muted only when the preference was stored
            // as 0.
            source.mute = PlayerPrefs.GetInt("preloader_music", 1) == 0;
        }
    }

    private void OnDisable()
    {
        // Ends the fake-progress loop; it restarts only when Initialize is called again.
        StopAllCoroutines();
    }

    void Update()
    {
        if (_isNeedToUpdate)
        {
            // Seconds since StartTime, formatted with two decimals, for example "12.34".
            SetTimeFromStart(DateTime.Now.Subtract(StartTime).TotalSeconds.ToString("N2"));
        }
    }
    #endregion

    /// <summary>
    /// Each pass waits for the end of the frame, advances the fake value and starts a fresh copy of
    /// itself instead of looping. It stops once the cap is reached or the object is no longer
    /// active.
    /// </summary>
    private IEnumerator SetNewProgressValue()
    {
        yield return new WaitForEndOfFrame();

        _progressValue += _fakeProgressSpeed;

        if (_progressValue >= _fakeMaxProgress)
        {
            // This also stops every other coroutine running on this component.
            StopAllCoroutines();
            yield break;
        }

        SetProgressValue(_progressValue);

        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            StartCoroutine(SetNewProgressValue());
        }
    }
}
