using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    /// <summary>
    /// Opens the mailbox on a tab: 0 reports, 1 dialogs, 2 system messages.
    /// </summary>
    public class PostWindowWindowData : WindowData
    {
        public int TabIndex;
    }
}
