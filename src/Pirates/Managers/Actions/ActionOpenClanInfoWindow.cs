using Injection;
using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Opens the info window of a clan, with a way back to the given path when there is one.
    /// </summary>
    public class ActionOpenClanInfoWindow : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        private readonly int _clanId;
        private readonly PathWindow _path;

        public ActionOpenClanInfoWindow(int clanId)
            : this(clanId, null)
        {
        }

        public ActionOpenClanInfoWindow(int clanId, PathWindow path)
        {
            _clanId = clanId;
            _path = path;
        }

        public override bool Do()
        {
            if (_path != null)
            {
                _windowsManager.Open(WindowId.CLAN_INFO, new ClanInfoData(_clanId), _path);
            }
            else
            {
                _windowsManager.Open(true, WindowId.CLAN_INFO, new ClanInfoData(_clanId));
            }
            return true;
        }
    }
}
