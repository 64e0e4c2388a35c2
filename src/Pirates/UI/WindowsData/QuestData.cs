/*
 * Window data whose CloseAllRewards flag decides how the quest window refills its tab on show.
 */
using Common.Data;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class QuestData : WindowData
    {
        public QuestData() { }

        public bool CloseAllRewards { get; set; }
    }
}
