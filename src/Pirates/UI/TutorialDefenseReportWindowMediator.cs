/*
 * Same as the attack report: links the close button to its tutorial key on show start and unlinks
 * all UI keys on hide start.
 */
using Pirates.Managers;

namespace Pirates.UI
{
	public sealed class TutorialDefenseReportWindowMediator : LocalizedWindowMediator<TutorialReportWindowView>
	{

		public override void ShowStart()
		{
			base.ShowStart ();

			LinkUIKey(UILinkKey.TutorialReportWindowView_CloseButton, Target.CloseButton);
		}

		public override void HideStart()
		{
			base.HideStart ();

			UnlinkUIs ();
		}
	}
}
