/*
 * Drives a clan window's info tab. Initialize subscribes to the view's eight button events and
 * Dispose removes the same handlers, so the two calls must be paired. Show fills the view with
 * localized labels and hides part of the buttons when the shown clan is not the player's own. Each
 * handler opens a clan sub-window or, for exit, queues a clan-leave action.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Utilities;

namespace Pirates.UI.Windows
{
	public class InfoClanTabMediator : ClanInfoContainerBaseMediator
	{
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private global::Managers.ActionManager _actionManager;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private IWindowsManager _windowManager;

		private InfoClanTabView _view;

		public InfoClanTabMediator(InfoClanTabView view)
		{
			_view = view;
		}

		public override void Initialize()
		{
			_view.WALL += WallHandler;
			_view.STATISTIC += StatisticHandler;
			_view.ROTATION += RotationHandler;
			_view.BATTLE += BattleHandler;
			_view.HELP += HelpBattle;
			_view.SHOP += ShopHandler;
			_view.ASSAULT += AssaultHandler;
			_view.EXIT += ExitHandler;
		}

		public override void Show()
		{
			base.Show ();

			var entity = new InfoClanEntity();

			entity.Wall = Localize("clan_wall");
			entity.Statistic = Localize("clan_stats");
			entity.Rotation = Localize("clan_rotation");
			entity.Battle = Localize("clan_fight");
			entity.Help = Localize("clan_help");
			entity.Shop = Localize("clan_shop");
			entity.Assault = Localize("clan_push");
			entity.Exit = Localize("clan_quit");
			// Compares the player's clan with the clan in the window data; for example, a player
			// in clan 12 viewing clan 40 gets HideButtons true.
			entity.HideButtons = _playerProfile.PlayerInfo.ClanId != Data.ClanId;

			// Show rebuilds the whole entity each time, so labels and button visibility follow the
			// current language and clan on every showing.
			_view.SetContent(entity);
		}

		public override void Dispose()
		{
			_view.WALL -= WallHandler;
			_view.STATISTIC -= StatisticHandler;
			_view.ROTATION -= RotationHandler;
			_view.BATTLE -= BattleHandler;
			_view.HELP -= HelpBattle;
			_view.SHOP -= ShopHandler;
			_view.ASSAULT -= AssaultHandler;
			_view.EXIT -= ExitHandler;
		}

		private string Localize(string key)
		{
			return _localizationManager.Get(key);
		}

		private void WallHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_WALL, null);
		}

		private void StatisticHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_STATISIC, null);
		}

		private void RotationHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_ROTATION, null);
		}

		private void BattleHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_BATTLE_HISTORY, null);
		}

		private void HelpBattle()
		{
			// Unlike the other handlers, this uses the overload that takes a PathWindow naming
			// WindowId.CLAN with no data, in place of the bool flag.
			_windowManager.Open(Pirates.Managers.WindowId.CLAN_HELP, null, new PathWindow(Pirates.Managers.WindowId.CLAN, null));
		}

		private void ShopHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_SHOP_MENU, null);
		}

		private void AssaultHandler()
		{
			_windowManager.Open(true, Pirates.Managers.WindowId.CLAN_ASSAULTS, null);
		}

		private void ExitHandler()
		{
			// Leaving the clan goes through the action queue rather than opening a window.
			_actionManager.AddAction(new ActionClanLeave());
		}
	}
}
