using Injection;
using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Opens the player's clan window, or, for a player without a clan, the clan create window on
    /// the given tab. With a path the window opens with a way back to it.
    /// </summary>
    public class ActionOpenClanWindow : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private PlayerProfile _playerProfile;

        private readonly ClanCreateTabId _tab;
        private readonly PathWindow _path;

        public ActionOpenClanWindow()
            : this(ClanCreateTabId.CREATE, null)
        {
        }

        public ActionOpenClanWindow(ClanCreateTabId tab)
            : this(tab, null)
        {
        }

        public ActionOpenClanWindow(PathWindow path)
            : this(ClanCreateTabId.CREATE, path)
        {
        }

        public ActionOpenClanWindow(ClanCreateTabId tab, PathWindow path)
        {
            _tab = tab;
            _path = path;
        }

        public override bool Do()
        {
            PlayerInfo info = _playerProfile.PlayerInfo;
            WindowId id = info.HasClan ? WindowId.CLAN : WindowId.CLAN_CREATE;
            WindowData data = info.HasClan ? (WindowData)new ClanWindowData(info.ClanId) : new ClanCreateWindowData(_tab);
            if (_path != null)
            {
                _windowsManager.Open(id, data, _path);
            }
            else
            {
                _windowsManager.Open(true, id, data);
            }
            return true;
        }
    }
}
