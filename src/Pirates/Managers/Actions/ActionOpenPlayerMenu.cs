/*
 * Routes a player selection. For the local player it adds an action that opens the Bastion
 * building info on the Profile tab. For anyone else it opens the player menu popup with the
 * captured data. Both constructors only build the popup data, and the longer one adds coordinates
 * and clan fields.
 */
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenPlayerMenu : ActionBase
    {
        [Injection.Inject]
        private PlayerInfo _playerInfo;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        [Injection.Inject]
        private ClanManager _clanManager;

        private readonly PlayerMenuPopupData _windowData;

        public ActionOpenPlayerMenu(int userId, string userName, string avatar, int serverId)
        {
            _windowData = new PlayerMenuPopupData(userId, userName, avatar, serverId);
        }


        public ActionOpenPlayerMenu(int userId, string userName, string avatar, int serverId, Point coords, int clanId, string clanName, int clanRank)
        {
            _windowData = new PlayerMenuPopupData(userId, userName, avatar, serverId, coords, clanId, clanName, clanRank);
        }

        public override bool Do()
        {
            // Equal ids mean the menu was requested for the local player.
            if (_playerInfo.UserId.Equals(_windowData.UserId))
            {
                AddAction(new ActionOpenBuildingInfo(Types.BuildingType.Bastion, PersonalAccountWindowTab.Profile));
            }
            else
            {
                _windowsManager.Open(WindowId.PLAYER_MENU, _windowData);
                return true;
            }

            // Both branches return true, so the action completes immediately; the building-info
            // step is handed on through AddAction.
            return true;
        }
    }
}
