using Injection;
using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a clan invitation message: opens the clan create window on the received
    /// requests.
    /// </summary>
    public class ActionOpenInboxRequests : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        public override bool Do()
        {
            _windowsManager.Open(true, WindowId.CLAN_CREATE, new ClanCreateWindowData(ClanCreateTabId.REQUESTS, ClanCreateRequestsTab.Inbox));
            return true;
        }
    }
}
