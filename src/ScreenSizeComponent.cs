/*
 * On Awake, divides the screen's aspect ratio by the ratio of _adjustedScreenSize. The result,
 * clamped to at most 1.1, is stored in _aspectRationFactor.
 */
using UnityEngine;

using DG.Tweening;

public class ScreenSizeComponent : MonoBehaviour {

    /// <summary>
    /// Reference size; only the ratio x / y is used.
    /// </summary>
    [SerializeField] private Vector2 _adjustedScreenSize;

    [Range(0.1f, 1.0f)]
    [SerializeField] private float _speedFactor = 1.0f;

    private float _currentScreenAspectRation;
    private float _adjustedScreenAspectRation;
    private float _aspectRationFactor = 1.0f;

    void Awake()
    {
        _adjustedScreenAspectRation = _adjustedScreenSize.x / _adjustedScreenSize.y;

        CalculateScreen();
        ReCalculateTweens();
        RecalculateSpeed();
    }

    private void RecalculateSpeed()
    {
    }

    private void ReCalculateTweens()
    {
    }

    private void CalculateScreen()
    {
        _currentScreenAspectRation = (float)Screen.width / Screen.height;
        // With a 1920x1080 reference (1.78), a 1024x768 screen (1.33) gives 0.75. A 2560x1080
        // screen (2.37) gives 1.33, which is clamped to 1.1.
        _aspectRationFactor = _currentScreenAspectRation / _adjustedScreenAspectRation;
        _aspectRationFactor = Mathf.Clamp(_aspectRationFactor, 0, 1.1f);
    }
}
