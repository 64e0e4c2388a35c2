/*
 * Opens the shared confirmation window with the BOORMARK_DEL_UP title, the BOORMARK_DEL message
 * and a DELETE button label. The caller's success and cancel callbacks go to the window unchanged.
 * Do returns true right after opening, without waiting for the user's choice, so the outcome
 * reaches the caller only through those callbacks.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.WindowsData;

namespace Map
{
    public class ActionConfirmationDeleteFavorite : ActionBase
    {
        private readonly ConfirmationWindowCallback _success;
        private readonly ConfirmationWindowCallback _cancel;

        [Inject] private LocalizationManager _localization;
        [Inject] private IWindowsManager _windowsManager;

        public ActionConfirmationDeleteFavorite(ConfirmationWindowCallback success, ConfirmationWindowCallback cancel)
        {
            _success = success;
            _cancel = cancel;
        }

        public override bool Do()
        {
            // All three texts are resolved when Do runs, so they follow the language active at
            // that moment.
            _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                new ConfirmationWindowData(_localization.Get(UIText.BOORMARK_DEL_UP),
                    _localization.Get(UIText.BOORMARK_DEL), _success, _cancel) { OkButtonText = _localization.Get(UIText.DELETE) });

            return true;
        }
    }
}
