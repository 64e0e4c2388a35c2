/*
 * On each showing, builds the statistics entity for the window and marks its final row so no
 * separator is drawn below it. It then passes the entity to the view.
 */
using Injection;
using Pirates.Managers;
using Common;
using UnityEngine;
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Mediates the ClanStatisticWindowView.
	/// </summary>
	public class ClanStatisticWindowMediator : BaseWindowMediator<ClanStatisticWindowView>
	{
		[Inject]
		private LocalizationManager _localization;
	
		public ClanStatisticWindowMediator()
		{
		}

		public override void ShowStart()
		{
			base.ShowStart();
			Target.TitleLabel = _localization.Get("clan_stats");
			ClanStatisticEntity entity = new ClanStatisticEntity();
			List<ClanStatisticItemEntity> data = new List<ClanStatisticItemEntity>();
			entity.Items = data;
			ClanStatisticItemEntity item = new ClanStatisticItemEntity();
			item.Name = "Name TODO";
			item.Value = "Value TODO";
			data.Add(item);
		 
			
			// The guard stops an empty list from being indexed at -1. With one row, that row is
			// both the first and the last.
			if (entity.Items.Count > 0)
			{
				data[data.Count - 1].LastObject = true;
			}
			Target.SetContent(entity);
		}
	}
}
