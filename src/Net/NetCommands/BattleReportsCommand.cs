/*
 * Feeds received battle reports to BattleReportManager and, on the first batch only, picks out
 * unread reports of type 1 sorted by time. If the player is on their own location and the
 * preloader is open, those reports are kept in list and ShowWindow is chained onto the preloader's
 * end callback. If the player is not on their own location, the reports are handed to the manager
 * as deferred reports. On their own location with no open preloader, nothing further is done with
 * them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Analytics;
using Pirates.Managers;
using MVC.Initializations;
using Net.Summary;
using Locations;
using Injection;

namespace Net.NetCommands
{
	public class BattleReportsCommand : INetCommand, INetCommand<BattleReportsSummary>
	{
		private List<BattleReportsSummaryComponent> list;

		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private IWindowsManager _windowsManager;

		[Inject]
		private BattleReportManager _battleReportManager;

		[Inject]
		private PreloaderManager _preloaderManager;

		public void Execute (BattleReportsSummary data)
		{
			if(data == null)
			{
				return;
			}
			_battleReportManager.UpdateReports(data.reports);
			// First is cleared on the first batch even when no attacks are found, so later batches
			// skip this block.
			if(_battleReportManager.First)
			{
				var attacks = data.reports.ToList().FindAll(item => item.type == 1 && !item.isRead);
				_battleReportManager.First = false;
				if(attacks.Count > 0)
				{
					var l = attacks.OrderBy(x => x.time).ToList();
					if(_locationModel && _locationModel.Current && _locationModel.Current.IsSelf)
					{
						if(_preloaderManager && _preloaderManager.IsPreloaderOpen)
						{
							list = l;
							var preloaderManager = _preloaderManager;
							// Delegate.Combine appends ShowWindow to any existing callback instead
							// of replacing it.
							preloaderManager.OnFirstPreloaderEnd = (Action)Delegate.Combine(preloaderManager.OnFirstPreloaderEnd, new Action(ShowWindow));
						}
					}
					else
					{
						_battleReportManager.SetDeferredReports(l);
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes itself from the preloader callback once it fires.
		/// </summary>
		private void ShowWindow()
		{
			if(_preloaderManager)
			{
				var preloaderManager = _preloaderManager;
				preloaderManager.OnFirstPreloaderEnd = (Action)Delegate.Remove(preloaderManager.OnFirstPreloaderEnd, new Action(ShowWindow));
			}
		}
	}
}
