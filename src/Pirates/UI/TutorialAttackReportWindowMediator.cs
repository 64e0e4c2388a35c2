/*
 * Links the tutorial report's close button to its tutorial UI key when showing starts and unlinks
 * all UI keys when hiding starts.
 */
using Pirates.Managers;
using Pirates.Records;

namespace Pirates.UI
{
	public sealed class TutorialAttackReportWindowMediator : LocalizedWindowMediator<TutorialReportWindowView>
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
