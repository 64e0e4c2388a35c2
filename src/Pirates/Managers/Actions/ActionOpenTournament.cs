using Injection;
using Pirates.Net.Summary;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Opens the competition message of a system message, with a way back to the given path.
    /// </summary>
    public class ActionOpenTournament : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;

        private readonly SystemMessage _record;
        private readonly PathWindow _path;

        public ActionOpenTournament(SystemMessage record, PathWindow path)
        {
            _record = record;
            _path = path;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.REPORT_COMPETITION, new CompetitionMailVictoryWindowData(_record), _path);
            return true;
        }
    }
}
