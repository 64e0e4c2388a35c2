/*
 * Shows a confirmation window telling the player that the march limit is reached, with a localized
 * title, text and Close button label.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.WindowsData;

namespace Map
{
    public class ActionOpenMarchLimit : ActionBase
    {
        [Injection.Inject]
        private IWindowsManager _windowsManager;
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        public override bool Do()
        {
            // Both callbacks are empty, so whichever button closes the window, nothing further
            // happens.
            _windowsManager.Open(WindowId.CONFIRMATION_WINDOW,
                    new ConfirmationWindowData(_localizationManager.Get("warning"),
                            _localizationManager.Get(Pirates.UI.UIText.ERR_MACH_LIMIT),
                            () => { }, () => { }, false)
                        {OkButtonText = _localizationManager.Get(Pirates.UI.UIText.Close)});

            return true;
        }
    }
}
