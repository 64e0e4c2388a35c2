/*
 * Tutorial step that queues the research guidance: show the location, click the academy building,
 * then its research button. Next come the category icon and the tree item for the record's object
 * id, and finally the buttons of the bonus upgrade view. The step completes itself as soon as
 * these actions are queued.
 */
using Pirates;
using Pirates.Records;
using Pirates.Tutorial;
using Records;

namespace Pirates.Managers
{
    public sealed class GuideResearchSkill : GuideStep
    {
        public GuideResearchSkill(GuideRecord record)
            : base(record)
        {
        }

        public override bool Do()
        {
            AddAction(new GuideShowLocation());

            AddAction(new GuideDetectClickOnLinkBuildingAction(UILinkKey.LocationBuilding_Academy, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnTargetAction(UILinkKey.AcademyResearchButtonGuiMenuView, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnResearchIconAction(_record.objectId, UILinkKey.ResearchWindowView, ArrowDirection.Left));
            AddAction(new GuideDetectClickOnResearchTreeItemView(_record.objectId, UILinkKey.ResearchTreeWindowView, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnResearchSkillAction(UILinkKey.BonusUpgradeView, ArrowDirection.Down));

            Complete(true);
            
            return true;
        }
    }
}
