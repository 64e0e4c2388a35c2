/*
 * Fetches a report by id and shows it in a given window. Do sends the request and waits for the
 * post manager's CHANGE_REPORT event. The handler opens the window with the report summary unless
 * that window is already current, and then completes. Dispose removes the subscription.
 */
using Pirates.Net.Summary;
using Pirates.UI.WindowsData;
using Records;
using Types;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenReport : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private PostManager _postManager;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private readonly long _id;

        private readonly WindowId _windowId;
        private readonly PathWindow _pathWindow;

        public ActionOpenReport(long id, WindowId windowId, PathWindow pathWindow)
        {
            _id = id;
            _windowId = windowId;
            _pathWindow = pathWindow;
        }

        public override void Dispose()
        {
            base.Dispose();
            _postManager.CHANGE_REPORT -= PostManagerOnChangeReport;
        }

        public override bool Do()
        {
            _serverRequest.mailGetReport(_id);
            _postManager.CHANGE_REPORT += PostManagerOnChangeReport;
            return false;
        }

        /// <summary>
        /// Any CHANGE_REPORT event completes the action; the received report's id is not compared
        /// with _id.
        /// </summary>
        private void PostManagerOnChangeReport(MapActionReportSummary report)
        {
            // When the target window is already showing, nothing opens, yet the action still
            // completes below.
            if (_windowsManager.CurrentWindow != _windowId)
            {


                // With a path the report opens through it; without one the current window is
                // replaced by the report window.
                if (_pathWindow != null)
                {
                    var data = new ReportWindowData() { summary = report };
                    _windowsManager.Open(_windowId, data, _pathWindow);

                }
                else
                    _windowsManager.ReplaceCurrentWindow(_windowId, new ReportWindowData() { summary = report });
            }

            Complete();
        }
    }
}
