/*
 * Opens the detailed window for a battle report found by log id. If PostManager does not yet hold
 * the report, Do subscribes to ADD_REPORT and returns false. Each added report is then checked
 * until one matches, which opens it and completes the action. A report that has details opens its
 * window directly; otherwise an ActionOpenReport is added to open it by report id.
 */
using Pirates.Net.Summary;
using Pirates.UI;
using Pirates.UI.Components;
using Pirates.UI.WindowsData;
using Injection;
using Types;

namespace Pirates.Managers.Actions
{
    public sealed class ActionDetailedReport : ActionBase
    {
        [Inject]
        private global::Net.ServerRequest _serverRequest;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private PostManager _postManager;

        [Inject]
        private ReportConfigurator _reportConfigurator;

        private readonly long _logId;
        private readonly PathWindow _path;

        public ActionDetailedReport(long logId)
        {
            _logId = logId;
        }

        public override bool Do()
        {
            MapActionReportSummary report = _postManager.GetReportByLogId(_logId);
            if (report == null)
            {
                _postManager.ADD_REPORT += PostManagerOnAddReport;
                return false;
            }
            OpenRepport(report);
            return true;
        }

        private void PostManagerOnAddReport(MapActionReportSummary report)
        {
            // Reports are matched by their param field against the log id. Other reports are
            // ignored and the subscription stays in place.
            if (report.param == _logId)
            {
                OpenRepport(report);
                _postManager.ADD_REPORT -= PostManagerOnAddReport;
                Complete();
            }
        }

        private void OpenRepport(MapActionReportSummary report)
        {
            // The report's type and state choose which window shows it.
            ReportInfo info = _reportConfigurator.GetInfo(report.type, report.state);

            if (report != null && report.details != null)
            {
                // The current window and its data are passed as a PathWindow, giving the report
                // window a way back.
                _windowsManager.Open(info.windowId, new ReportWindowData { summary = report },
                    new PathWindow(_windowsManager.CurrentWindow, _windowsManager.CurrentWindowData));
            }
            else
            {
                AddAction(new ActionOpenReport(report.id, info.windowId, new PathWindow(_windowsManager.CurrentWindow, _windowsManager.CurrentWindowData)));
            }
        }
    }
}
