/*
 * Opens the garrison window filled from TutorialManager.Factory.GarrisonComponent, a newly built
 * garrison holding one unit entry.
 */
using Pirates.Managers;
using Pirates.UI.WindowsData;

namespace Pirates.Tutorial
{
    public sealed class TutorialAddTroopsToGarrisonAction : TutorialAction
    {
        public TutorialAddTroopsToGarrisonAction() { }

        public override bool Do()
        {
            WindowsManager.Open(WindowId.GARRISON, new GarrisonWindowData(TutorialManager.Factory.GarrisonComponent), true);
            return true;
        }
    }
}
