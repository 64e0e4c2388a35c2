/*
 * Window payload that hands a single map action report summary to a window.
 */
using Pirates.Managers;
using Pirates.Net.Summary;

namespace Pirates.UI.WindowsData
{
    public class ReportWindowData : WindowData
    {
        public MapActionReportSummary summary;
    }
}
