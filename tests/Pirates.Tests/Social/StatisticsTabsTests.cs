using Locations;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Social
{
	/// <summary>The statistics window's tabs each fill their own rows.</summary>
	[Collection("Engine")]
	public class StatisticsTabsTests
	{
		[Fact]
		public void TheMilitaryTabListsTheTroopsTotal()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_menuButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_statisticButton/_button")));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.STATISTICS_WINDOW && EngineLoop.Click("militaryTab")));

				var total = run.Get<LocationModel>().Current.Get<LocationTotalAliveUnits>().TotalUnitCount.ToString();
				Assert.True(run.RunUntil(() => EngineLoop.Find("ContentMilitary/_topPoolFactory/_prefab(Clone)/_txtName")?.GetComponent<Text>().text == "troops_total"));
				Assert.Equal(total, EngineLoop.Find("ContentMilitary/_topPoolFactory/_prefab(Clone)/_txtValue").GetComponent<Text>().text);
				Assert.Equal("general_info", EngineLoop.Find("ContentMilitary/_bottomPoolFactory/_prefab(Clone)/_txtName").GetComponent<Text>().text);
			}
		}
	}
}
