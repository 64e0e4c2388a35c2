/*
 * Opens one window by id with the data supplied by the caller, then finishes through the base Do.
 */
using UnityEngine;
using Pirates;

namespace Pirates.Managers.Actions
{
    public class ActionOpenWindow : ActionBase
    {

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private WindowId _windowId;

        /// <summary>
        /// Handed to the window manager exactly as the caller built it.
        /// </summary>
        private WindowData _windowData;

        public ActionOpenWindow(WindowId windowId, WindowData windowData ) : base()
        {

            _windowId = windowId;
            _windowData = windowData;
        }


        public override bool Do()
        {
            // WindowId.UNDEFINED is skipped, so the action then does nothing and still completes.
            if (_windowId != WindowId.UNDEFINED)
                _windowsManager.Open(_windowId, _windowData);
            return base.Do();
        }
    }

}
