/*
 * Mediator for the two-tab clan help window. Each tab is driven by its own tab mediator, which is
 * created over the view's tab view, injected and initialized in Mediate, and disposed in
 * UnMediate. The view's PLAYER and MY events show one tab mediator and hide the other. ShowStart
 * sets the title and tab labels, then selects the tab from ClanHelpWindowData, or Players when
 * there is no such data.
 */
using UnityEngine;
using Pirates.Managers;
using Records.Initialization;
using Injection;
using Pirates.Managers.Actions;
using Pirates.Types;
/* Generated code */

namespace Pirates.UI.Windows
{
	public class ClanHelpWindowMediator : BaseWindowMediator<ClanHelpWindowView>
	{
		[Inject]
		private IInject _inject;
		[Inject]
		private LocalizationManager _localization;

		private HelpPlayerTabMediator _playerTabMediator;
		private HelpMyTabMediator _myTabMediator;

		public override void Mediate(object value)
		{
			base.Mediate(value);

			_playerTabMediator = new HelpPlayerTabMediator(Target.PlayerTabView);
			_inject.Inject(_playerTabMediator);
			_playerTabMediator.Initialize();

			_myTabMediator = new HelpMyTabMediator(Target.MyTabView);
			_inject.Inject(_myTabMediator);
			_myTabMediator.Initialize();

			Target.PLAYER += PlayerHandler;
			Target.MY += MyHandler;
		}

		public override void UnMediate()
		{
			Target.PLAYER -= PlayerHandler;
			Target.MY -= MyHandler;

			_playerTabMediator.Dispose();
			_myTabMediator.Dispose();

			base.UnMediate();
		}

		public override void ShowStart()
		{
			base.ShowStart();

			Target.TitleLabel = _localization.Get("clan_help_up");
			Target.SetContent(_localization.Get("clan_helps"), _localization.Get("clan_helps_my"));

			// The view's SetTab raises PLAYER or MY even when that toggle is already on, so the
			// matching tab mediator is shown here.
			var data = Data as ClanHelpWindowData;
			if (data == null) {
				Target.SetTab(ClanHelpTabId.Players);
			} else {
				Target.SetTab(data.TabId);
			}
		}

		private void PlayerHandler()
		{
			_playerTabMediator.Show();
			_myTabMediator.Hide();
		}

		private void MyHandler()
		{
			_playerTabMediator.Hide();
			_myTabMediator.Show();
		}
	}
}
