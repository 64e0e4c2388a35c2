/*
 * First tutorial step, which queues four child actions in order: show the map, zoom to the player,
 * show the character info with two localized texts, and wait for a click on its button. It returns
 * true from Do.
 */
using Pirates.Managers;

namespace Pirates.Tutorial
{
	public sealed class TutorialStep1 : TutorialAction
	{
		public TutorialStep1()
		{
		}

		public override bool Do()
		{
			// AddAction also records each child so this step's Dispose disposes it.
			AddAction(new ShowMapAction());
			AddAction(new ZoomToUserAction());
			
			AddAction(new ShowCharacterInfoAction(_localizationManager.Get("tutorial1"), _localizationManager.Get("tutorial2")));
			AddAction(new DetectClickOnCharacterInfoAction(UILinkKey.TutorialCharacterInfoView_BtnAction, ArrowDirection.Up));
			
			return true;
		}
	}
}
