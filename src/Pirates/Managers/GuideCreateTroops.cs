/*
 * Tutorial step that queues the troop guidance: show the location, click the train button, click
 * the unit item for the record's object id, then click the create unit button. The step marks
 * itself complete right after queuing these actions.
 */
using Pirates;
using Pirates.Records;
using Pirates.Tutorial;
using Records;

namespace Pirates.Managers
{
    public sealed class GuideCreateTroops : GuideStep
    {
        public GuideCreateTroops(GuideRecord record)
            : base(record)
        {
        }

        public override bool Do()
        {
            AddAction(new GuideShowLocation());

            AddAction(new GuideDetectClickOnTargetAction(UILinkKey.BaseHudBottomView_TrainButton, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnCreateUnitsItemViewAction(_record.objectId, UILinkKey.SelectForCreateTroopsContainerView, ArrowDirection.Down));
            AddAction(new GuideDetectClickOnCreateUnitButtonAction(UILinkKey.CreateTroopsWindowView, ArrowDirection.Up, typeof(GuideWithCreateTroopsSkipCommand)));

            Complete(true);

            return true;
        }
    }
}
