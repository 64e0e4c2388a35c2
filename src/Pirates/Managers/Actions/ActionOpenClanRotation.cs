using Injection;
using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message: opens the clan rotation window (sent when the player's clan status changes).
    /// </summary>
    public class ActionOpenClanRotation : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public override bool Do()
        {
            _windowsManager.Open(true, WindowId.CLAN_ROTATION, new ClanRotationWindowData());
            return true;
        }
    }
}
