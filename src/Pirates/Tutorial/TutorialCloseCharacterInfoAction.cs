/*
 * Hides the tutorial character-info mediator and returns true straight away from Do.
 */
using Pirates.UI.Tutorial;

namespace Pirates.Tutorial
{
	public sealed class TutorialCloseCharacterInfoAction : TutorialAction
	{
		public TutorialCloseCharacterInfoAction()
		{
		}

		public override bool Do()
		{
			TutorialManager.GetTutorialMediator<TutorialCharacterInfoMediator>().Hide();
			return true;
		}
	}
}
