using Injection;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message: opens the clan wall (sent when a message is posted on it).
    /// </summary>
    public class ActionOpenClanWall : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public override bool Do()
        {
            _windowsManager.Open(true, WindowId.CLAN_WALL, null);
            return true;
        }
    }
}
