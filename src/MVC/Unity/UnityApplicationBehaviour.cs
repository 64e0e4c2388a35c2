/*
 * Turns Unity's application messages into the IApplication events. Start, OnApplicationQuit,
 * OnApplicationFocus and OnApplicationPause each forward to one OneListener, and a pause message
 * splits into PAUSE or RESUME by its flag. The custom add and remove accessors route every
 * subscription to those listeners instead of to a plain delegate field.
 */
using System;
using MVC.Applications;
using UnityEngine;

namespace MVC.Unity
{
    public class UnityApplicationBehaviour : MonoBehaviour, IApplication
    {
        /// <summary>
        /// Created at field initialization, so handlers can subscribe before Unity calls Start.
        /// </summary>
        private readonly OneListener _pauseListener = new OneListener();
        private readonly OneListener _resumeListener = new OneListener();
        private readonly OneListener _startListener = new OneListener();
        private readonly OneListener _quitListener = new OneListener();
        private readonly OneListener<bool> _focusListener = new OneListener<bool>();

        public event Action PAUSE
        {
            add { _pauseListener.Add(value); }
            remove { _pauseListener.Remove(value); }
        }

        public event Action RESUME
        {
            add { _resumeListener.Add(value); }
            remove { _resumeListener.Remove(value); }
        }

        public event Action START
        {
            add { _startListener.Add(value); }
            remove { _startListener.Remove(value); }
        }

        public event Action QUIT
        {
            add { _quitListener.Add(value); }
            remove { _quitListener.Remove(value); }
        }

        public event Action<bool> FOCUS
        {
            add { _focusListener.Add(value); }
            remove { _focusListener.Remove(value); }
        }

        private void OnApplicationFocus(bool focus)
        {
            _focusListener.Invoke(focus);
        }

        /// <summary>
        /// Unity calls Start once for this component, so START fires once per component lifetime.
        /// </summary>
        private void Start()
        {
            _startListener.Invoke();
        }

        private void OnApplicationQuit()
        {
            _quitListener.Invoke();
        }

        private void OnApplicationPause(bool pause)
        {
            // OnApplicationPause(true) raises PAUSE and OnApplicationPause(false) raises RESUME;
            // no event carries the flag itself.
            if (pause)
            {
                _pauseListener.Invoke();
            }
            else
            {
                _resumeListener.Invoke();
            }
        }
    }
}
