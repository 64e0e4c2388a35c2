/*
 * Closes all windows and finishes at once by returning true.
 */
namespace Pirates.Tutorial
{
    public sealed class TutorialCloseAllWindowsAction:TutorialAction
    {
        public override bool Do()
        {
            WindowsManager.CloseAll();
            return true;
        }
    }
}
