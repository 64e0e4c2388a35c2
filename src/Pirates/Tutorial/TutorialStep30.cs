/*
 * Shows the location, then displays and closes the tutorial13 character panel. Finally it points
 * an arrow at the guide button until any key or mouse button is pressed.
 */
namespace Pirates.Tutorial
{
    public sealed class TutorialStep30 : TutorialAction
    {
        public TutorialStep30() { }

        public override bool Do()
        {
            AddAction(new ShowLocationAction());
            AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial13")));
            AddAction(new TutorialCloseCharacterInfoAction());

            AddAction(new TutorialShowArrowAction(Managers.UILinkKey.BaseHudTopView_GuideButton, ArrowDirection.Up));

            return true;
        }
    }
}
