/*
 * Creates a clan, or opens the clan window if the player already has one. In the create path it
 * subscribes to the profile's CLAN_ID event, closes the create window and sends the request. Do
 * then returns false, and the action completes only when the CLAN_ID event reports a clan id.
 */
using Injection;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionCreateClan : ActionBase
    {
        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private global::Net.ServerRequest _serverRequest;

        private string _icon;
        private int _joinType;
        private string _name;
        private string _region;
        private string _description;

        public ActionCreateClan(string icon, int joinType, string name, string region, string description)
        {
            _icon = icon;
            _joinType = joinType;
            _name = name;
            _region = region;
            _description = description;
        }

        public override bool Do()
        {
            // With an existing clan no request is sent; the clan window opens and the base result
            // is returned.
            if (_playerProfile.PlayerInfo.HasClan)
            {
                _windowsManager.Open(WindowId.CLAN);
                return base.Do();
            }
            else
            {
                // The handler is attached before the request is sent, so the reply cannot arrive
                // before anyone is listening.
                _playerProfile.PlayerInfo.CLAN_ID += ClanIdHandler;
                _windowsManager.Close(WindowId.CLAN_CREATE);
                _serverRequest.clanCreate(_icon, _joinType, 0, _name, _region, _description);
                return false;
            }
        }

        /// <summary>
        /// One-shot handler: it detaches itself first, adds an action that opens the clan window,
        /// and completes successfully only for a positive id (e.g. 0 or -1 counts as failure).
        /// </summary>
        private void ClanIdHandler(int clanId)
        {
            _playerProfile.PlayerInfo.CLAN_ID -= ClanIdHandler;
            AddAction(new ActionOpenClanWindow());
            Complete(clanId > 0);
        }
    }
}
