/*
 * Swaps the shader on one renderer's material in a timed loop. The default shader stays on for
 * _timeToSwitch seconds, then the blink shader stays on for _timeToShowBlink seconds, and then the
 * cycle repeats. Enabling the component starts the loop, disabling it stops the loop, and the
 * material is only fetched at the first switch.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlinkComponent : MonoBehaviour
{
    #region Public Fields

    [SerializeField] private Renderer _blinkRenderer;
    [SerializeField] private Shader _blinkShader;
    [SerializeField] private Shader _defaultShader;
    [SerializeField] [Range(1,120)] private float _timeToSwitch = 60;
    [SerializeField] [Range(1,10)] private float _timeToShowBlink = 3;

    #endregion

    #region Private Fields

    private Material _material;
    /// <summary>
    /// Caches the renderer's material on first use, and Renderer.material gives this renderer its
    /// own instance, so shader swaps don't reach the shared asset. With no renderer assigned it
    /// logs and returns null, which makes SwitchShader do nothing.
    /// </summary>
    private Material Material
    {
        get
        {
            if (!_material)
            {
                if (!_blinkRenderer)
                {
                    Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "renderer not assigned");
                    return null;
                }

                _material = _blinkRenderer.material;
            }

            return _material;
        }
    }


    private WaitForSeconds _delay;
    private WaitForSeconds _timeToShow;

    #endregion

    #region Monobehaviour

    /// <summary>
    /// Both waits are built once here, so changing the two durations after Awake does not change
    /// the timing.
    /// </summary>
    private void Awake()
    {
        _delay = new WaitForSeconds(_timeToSwitch);
        _timeToShow = new WaitForSeconds(_timeToShowBlink);
    }

    private void OnEnable()
    {
        StartCoroutine(ShaderSwitcher());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    #endregion

    #region Private Methods

    private bool IsSelected { get { return false; } }

    /// <summary>
    /// IsSelected always returns false, so the blink shader is applied on every cycle, and with the
    /// default values one cycle takes 60 + 3 = 63 seconds. The last step starts a fresh coroutine
    /// and lets this one end, and StopAllCoroutines in OnDisable stops whichever coroutine is
    /// running.
    /// </summary>
    private IEnumerator ShaderSwitcher()
    {
        SwitchShader(_defaultShader);

        yield return _delay;

        if (!IsSelected)
        {
            SwitchShader(_blinkShader);
        }

        yield return _timeToShow;

        StartCoroutine(ShaderSwitcher());
    }

    private void SwitchShader(Shader shader)
    {
        if (!Material)
        {
            return;
        }

        Material.shader = shader;
    }

    #endregion
}
