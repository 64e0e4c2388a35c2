/*
 * Tracks the on-screen keyboard height in canvas reference units and raises CHANGE when it differs
 * from the last value. Start finds the nearest CanvasScaler, and Update reads the device keyboard
 * height each frame. If no CanvasScaler is found, Update does nothing and CHANGE never fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class KeyboardHeight : MonoBehaviour
    {
        private int _height;

        #region AndroidKeyboard
        AndroidJavaObject Rct;
        AndroidJavaObject View;
        #endregion

        /// <summary>
        /// Found once in Start. Its reference resolution height sets the scale of the reported
        /// value.
        /// </summary>
        CanvasScaler _canvasScaler;

        private readonly OneListener<int> _change = new OneListener<int>();
        public event Action<int> CHANGE
        {
            add { _change.Add(value); }
            remove { _change.Remove(value); }
        }

        private void Start()
        {
            _canvasScaler = FindCanvas();
        }

        /// <summary>
        /// The device height is taken as a share of Screen.height and scaled to the reference
        /// height, then truncated to int. Example: 540 on a 1920 screen with reference height 1280
        /// gives 360.
        /// </summary>
        private void Update()
        {
            if (_canvasScaler != null)
            {
                float height = DeviceUtilities.KeyboardHeightAndroid;
                Height = (int)((height / Screen.height) * _canvasScaler.referenceResolution.y);
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            // Listeners are invoked before _height is stored, so reading Height inside a CHANGE
            // handler still returns the old value.
            private set
            {
                if (_height != value)
                {
                    Debug.Log("Keyboard height = " + value);
                    _change.Invoke(value);
                }
                _height = value;
            }
        }

        /// <summary>
        /// Searches this object and its ancestors with GetComponentInParent first. If that returns
        /// null, it walks up the parents with GetComponent on each one. It returns null when
        /// neither search finds a CanvasScaler.
        /// </summary>
        public CanvasScaler FindCanvas()
        {
            var r = GetComponentInParent<CanvasScaler>();
            if (r != null)
                return r;

            var t = transform.parent;
            while (t != null)
            {
                var canv = t.GetComponent<CanvasScaler>();
                if (canv == null)
                    t = t.parent;
                else
                    return canv;
            }

            return null;
        }
    }
}
