using System.Collections.Generic;
using Injection;
using Net;
using Net.Summary;

namespace Pirates.Managers
{
    /// <summary>
    /// The player's battle reports as the server last sent them, the unread count, and the
    /// attacks kept to show once the player is back on the own base.
    /// </summary>
    public class BattleReportManager
    {
        [Inject]
        private ServerRequestManager _serverRequestManager;

        private BattleReportsSummaryComponent[] _reports = new BattleReportsSummaryComponent[0];

        public BattleReportManager()
        {
            First = true;
        }

        /// <summary>
        /// True until the first reports of the session have been looked at.
        /// </summary>
        public bool First { get; set; }

        public int UnreadCount { get; set; }

        public BattleReportsSummaryComponent[] Reports
        {
            get { return _reports; }
        }

        public List<BattleReportsSummaryComponent> DeferredReports { get; private set; }

        public void UpdateReports(BattleReportsSummaryComponent[] reports)
        {
            _reports = reports ?? new BattleReportsSummaryComponent[0];
        }

        /// <summary>
        /// Marks whether revenge was taken for one report.
        /// </summary>
        public void UpdateReport(int id, bool take)
        {
            foreach (var report in _reports)
            {
                if (report.id == id && report.report != null)
                {
                    report.report.alreadyRevenge = take;
                }
            }
        }

        public void SetDeferredReports(List<BattleReportsSummaryComponent> reports)
        {
            DeferredReports = reports;
        }

        public void SendRequest(bool request)
        {
            if (request)
            {
                _serverRequestManager.getReports();
            }
        }
    }
}
