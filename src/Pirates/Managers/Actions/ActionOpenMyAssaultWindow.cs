using Injection;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Opens the assaults of the player's clan.
    /// </summary>
    public class ActionOpenMyAssaultWindow : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public override bool Do()
        {
            _windowsManager.Open(true, WindowId.CLAN_ASSAULTS, null);
            return true;
        }
    }
}
