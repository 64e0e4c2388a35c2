/*
 * Handles a clan chosen in the search tab: the player's own clan switches to the CLAN tab through
 * SELECT_TAB, and any other clan opens its info window with a path back to the clan window's
 * SEARCH tab.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Utilities;

namespace Pirates.UI.Windows
{
	public class SearchClanInfoTabMediator : SearchClanTabMediator
	{
		[Inject]
		private PlayerInfo _playerInfo;

		private OneListener<ClanTabId> _selectTab = new OneListener<ClanTabId>();

		public event System.Action<ClanTabId> SELECT_TAB
		{
			add { _selectTab.Add(value); }
			remove { _selectTab.Remove(value); }
		}

		public SearchClanInfoTabMediator(SearchClanTabView view) : base(view)
		{

		}
		
		protected override void InfoClanHandler(int clanId)
		{
			var windowData = WindowData as ClanWindowData;

			// The as-cast yields null both for missing data and for another WindowData type;
			// either way it logs and nothing opens.
			if (windowData == null)
			{
				Common.Utilities.Logger.LogError("[SearchClanTabMediator] windowData == null");
				return;
			}

			if (clanId == _playerInfo.ClanId)
			{
				_selectTab.Invoke(ClanTabId.CLAN);
			}
			else
			{
				_actionManager.AddAction(new ActionOpenClanInfoWindow(clanId, new PathWindow(Pirates.Managers.WindowId.CLAN, new ClanWindowData(windowData.ClanId, ClanTabId.SEARCH))));
			}
		}
	}
}
