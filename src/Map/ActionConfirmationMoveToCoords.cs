/*
 * Opens the shared confirmation window with the MAP_GO_TO_SELL_UP title, the MAP_GO_TO_SELL_2
 * message and a Move button label. The caller's success and cancel callbacks go to the window
 * unchanged. Do returns true once the window is open, and the user's answer arrives only through
 * those callbacks.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.WindowsData;

namespace Map
{
    public class ActionConfirmationMoveToCoords : ActionBase
    {
        private readonly ConfirmationWindowCallback _success;
        private readonly ConfirmationWindowCallback _cancel;

        [Inject] private LocalizationManager _localization;
        [Inject] private IWindowsManager _windowsManager;

        public ActionConfirmationMoveToCoords(ConfirmationWindowCallback success, ConfirmationWindowCallback cancel)
        {
            _success = success;
            _cancel = cancel;
        }

        public override bool Do()
        {
            // The callbacks are stored at construction and passed as given; this action never
            // calls them itself.
            _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                new ConfirmationWindowData(_localization.Get(UIText.MAP_GO_TO_SELL_UP),
                    _localization.Get(UIText.MAP_GO_TO_SELL_2), _success, _cancel) { OkButtonText = _localization.Get(UIText.Move) });

            return true;
        }
    }
}
