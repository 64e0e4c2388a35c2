/*
 * Queues tutorial step 3 as an ordered chain. It shows the map, darkens the screen, opens the
 * enemy base info window with fake units available and waits for the attack button. It then opens
 * the attack march and waits for the fill-all and send clicks, marking steps 4, 5 and 6 along the
 * way. Finally it closes windows, brightens the screen, points at the island and waits for the
 * march to end.
 */
using Pirates.Managers;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep3: TutorialAction
    {
        public override bool Do()
        {
            AddAction(new ShowMapAction());
            AddAction(new DarknessScreenAction());
            AddAction(new TutorialOpenPlayerBaseInfoAction());
            AddAction(new TutorialSetAvailableUnitsAction(TutorialManager.Factory.GetAvailableFakeUnit()));
            AddAction(new TutorialDetectClickWithoutAction(UILinkKey.MapPlayerBaseInfoWindowView_EnemyAttackButton, ArrowDirection.Up));
            AddAction(new TutorialSendMarchAction());
            AddAction(new TutorialNextStepAction(4));
            AddAction(new TutorialDetectClickOnTargetAction(UILinkKey.MarchCreateWindowView_FillAllCellButtonComponent, ArrowDirection.Up));
            AddAction(new TutorialNextStepAction(5));
            AddAction(new TutorialDetectClickWithoutAction(UILinkKey.MarchCreateWindowView_SendButtonComponent, ArrowDirection.Up));
            AddAction(new TutorialCloseAllWindowsAction());
            AddAction(new BrightnessScreenAction());
            AddAction(new TutorialPointOnIslandAction(0.5f, true));
            AddAction(new TutorialNextStepAction(6));
            AddAction(new DetectMarchEndedAction(true));
            
            return true;
        }
    }
}
