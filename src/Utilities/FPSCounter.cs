/*
 * On-screen performance panel that refreshes frame rate and memory labels, optionally only every
 * _updateTime seconds of unscaled time, and can be dragged with the pointer. OnDown stores the
 * offset between panel and pointer, OnMove keeps that offset while moving, and OnUp clears the
 * pressed flag. Enabling the panel records the current vSync count and target frame rate, and
 * disabling it writes them back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utilities
{
    [RequireComponent(typeof(RectTransform))]
    public class FPSCounter : MonoBehaviour
    {
        private const string FPS = " fps";
        private const string MB = " mb";
        private const string NAN = "0";
        private const string ZERO = "0.0%";

        [SerializeField] private Text _fpsLabel;
        [SerializeField] private Text _reservedMemoryLabel;
        [SerializeField] private Text _allocatedMemoryLabel;
        [SerializeField] private Text _systemMemoryLabel;
        [SerializeField] private Text _grapicsMemoryLabel;
        [SerializeField] private Text _unusedMemoryLabel;
        /// <summary>
        /// Seconds between label refreshes; 0 refreshes every frame.
        /// </summary>
        [SerializeField] private float _updateTime;

        private float _fps;
        private float _curTime;
        private float _totalMemory;
        private float _currentMemory;
        private float _memoryUsagePercent;

        private int _vSync = 0;
        private int _fpsTarget = 0;
        private RectTransform _rectTransform;

        private bool isDown = false;
        private Vector2 _offsetPosition;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void OnEnable()
        {
            _vSync = QualitySettings.vSyncCount;
            _fpsTarget = Application.targetFrameRate;
        }

        private void OnDisable()
        {
            QualitySettings.vSyncCount = _vSync;
            Application.targetFrameRate = _fpsTarget;
        }

        public void OnDown()
        {
            isDown = true;
            // Offset from the pointer to the panel's anchored position, so the panel does not jump
            // under the pointer when dragging starts.
            _offsetPosition = _rectTransform.anchoredPosition - (Vector2)Input.mousePosition;
        }

        public void OnUp()
        {
            isDown = false;
        }

        public void OnMove()
        {
            _rectTransform.anchoredPosition = _offsetPosition + (Vector2)Input.mousePosition;
        }

        private void Update()
        {
            // Counts down in unscaled time, so pausing with timeScale does not stop refreshes;
            // with 0.5 the labels update about every half second and skip the frames in between.
            if (_updateTime != 0)
            {
                if (_curTime > 0)
                {
                    _curTime -= Time.unscaledDeltaTime;
                    return;
                }
                else
                {
                    _curTime = _updateTime;
                }
            }

            if (_fpsLabel != null)
            {
                // Frame rate from Unity's smoothed frame time, also shown as a share of 60: 45 fps
                // shows as 75.00%.
                _fps = 1 / Time.smoothDeltaTime;
                _fpsLabel.text = string.Format("{0:0.00} fps [{1:0.00%}]", _fps, _fps / 60);
                // Below 10 is red, below 30 yellow, below 45 green, otherwise white.
                _fpsLabel.color = (_fps < 10) ? Color.red : ((_fps < 30) ? Color.yellow : (_fps < 45) ? Color.green : Color.white);
            }

            if (_allocatedMemoryLabel != null)
            {
                // Profiler reports bytes, so dividing twice by 1024 gives megabytes.
                _allocatedMemoryLabel.text = string.Format("Allocated memory: {0:0.00}mb", Profiler.GetTotalAllocatedMemory() / 1024f / 1024f);
            }
            if (_reservedMemoryLabel != null)
            {
                _reservedMemoryLabel.text = string.Format("Reserved memory: {0:0.00}mb", Profiler.GetTotalReservedMemory() / 1024f / 1024f);
            }
            if (_unusedMemoryLabel != null)
            {
                _unusedMemoryLabel.text = string.Format("Runtime memory: {0:0.00}mb", Profiler.GetTotalUnusedReservedMemory() / 1024f / 1024f);
            }
            if (_systemMemoryLabel != null)
            {
                // SystemInfo reports megabytes here, so one division by 1024 gives gigabytes: 8192
                // becomes 8.000gb.
                _systemMemoryLabel.text = string.Format("System memory: {0:0.000}gb", SystemInfo.systemMemorySize / 1024f);
            }
            if (_grapicsMemoryLabel != null)
            {
                _grapicsMemoryLabel.text = string.Format("Graphics memory: {0:0.000}gb", SystemInfo.graphicsMemorySize / 1024f);
            }
        }
    }
}
