/*
 * Tutorial step that queues the upgrade guidance: show the location, click the record's building,
 * click the upgrade menu button, then follow the info-upgrade view's buttons. Each of the last
 * three actions has its own skip command type, and the step completes itself right after queuing.
 */
using Pirates;
using Pirates.Records;
using Pirates.Tutorial;
using Records;

namespace Pirates.Managers
{
    public sealed class GuideUpgradeBuilding : GuideStep
    {
        public GuideUpgradeBuilding(GuideRecord record)
            : base(record)
        {
        }

        public override bool Do()
        {
            AddAction(new GuideShowLocation());
            AddAction(new GuideDetectClickOnBuildingAction(_record, ArrowDirection.Down, typeof(GuideWithBuildingSelectSkipCommand)));
            AddAction(new GuideDetectClickOnTargetAction(UILinkKey.UpgradeBuildingGuiMenuView, ArrowDirection.Down, typeof(GuideWithBuildingUnselectSkipCommand)));
            AddAction(new GuideDetectClickOnUpgradeButtonAction(UILinkKey.IInfoUpgradeView, ArrowDirection.Up, typeof(GuideWithBuildingUpgradeSkipCommand)));
            Complete(true);

            return true;
        }
    }
}
