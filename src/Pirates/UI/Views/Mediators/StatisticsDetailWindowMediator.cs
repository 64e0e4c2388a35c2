/*
 * When the window starts showing, runs the builder carried in the window data against the view.
 * Data must be a StatisticsDetailWindowData, or the as-cast yields null and reading its builder
 * throws.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Mediators;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Views.Mediators
{
	public sealed class StatisticsDetailWindowMediator : LocalizedWindowMediator<StatisticsDetailWindowView>
	{
		[Inject]
		private ISpriteManager _spriteManager;
		
		public override void ShowStart()
		{
			base.ShowStart();
			var statisticData = Data as StatisticsDetailWindowData;
			var builder = statisticData.Builder;
			builder.Build(Target);
		}
	}
}
