/*
 * Input for the entrance report window: an array of row records with plain public fields.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class ReportAtTheEntranceWindowData : WindowData
    {
        /// <summary>
        /// Iterated directly by the mediator, so it must be non-null when shown.
        /// </summary>
        public ReportAtTheEntraiceItemData[] Reports;
    }

    public class ReportAtTheEntraiceItemData
    {
        public int UserLevel;
        public string UserName;
        public string ClanGerb;
        public string ClanName;
        public int LostTrophy;
        /// <summary>
        /// Passed unchanged to the time formatter on every timer tick.
        /// </summary>
        public int TimeAgo;
    }
}
