/*
 * Opens the statistics window from the base's menu and checks what its tabs and detail windows
 * show. OpenTab reaches the base, opens the window, checks that only the economics panel is
 * active, then clicks the named tab. Rows turns each ContainerStatisticsView under a list into its
 * name and value text. The expected values fit the player data the run starts with: the troop
 * total from the location model, a power of 128, and the food block's farm and unit upkeep.
 */
using System.Linq;
using Locations;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Tests.Map;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Social
{
	/// <summary>The statistics window's tabs each fill their own rows.</summary>
	[Collection("Engine")]
	public class StatisticsTabsTests
	{
		/// <summary>The statistics window from the menu (at first open on its first tab's panel alone), at one of its tabs.</summary>
		private static void OpenTab(StartRun run, string tab)
		{
			Assert.True(run.ReachBase());
			Assert.True(EngineLoop.Click("_menuButton"));
			// The statistic button's click is retried each frame until the menu has shown the
			// button and the click succeeds.
			Assert.True(run.RunUntil(() => EngineLoop.Click("_statisticButton/_button")));
			Assert.True(run.RunUntil(() => EngineLoop.Find("46.StatisticsWindow(Clone)")?.activeInHierarchy == true));
			// The Where keeps only the active ones of the four panels, so the arrays are equal
			// only when economics alone is shown.
			Assert.Equal(new[] { "ContentEconomics" }, new[] { "ContentEconomics", "ContentMilitary", "ContentHero", "ContentPower" }.Where(p => EngineLoop.Find(p).activeInHierarchy));
			Assert.True(EngineLoop.Click(tab));
		}

		/// <summary>The shown rows of a list, each by its own name and value.</summary>
		private static string[] Rows(string list)
		{
			// Name and value are joined by one space, as in "tavern_capacity 10"; an empty value
			// leaves a trailing space.
			return EngineLoop.Find(list).GetComponentsInChildren<ContainerStatisticsView>().Select(row => row.transform.Find("_txtName").GetComponent<Text>().text + " " + row.transform.Find("_txtValue").GetComponent<Text>().text).ToArray();
		}

		[Fact]
		public void TheMilitaryTabListsTheTroopsTotal()
		{
			using (var run = new StartRun())
			{
				OpenTab(run, "militaryTab");

				// The expected total comes from the location's alive units and is compared as text
				// with the row's value.
				var total = run.Get<LocationModel>().Current.Get<LocationTotalAliveUnits>().TotalUnitCount.ToString();
				Assert.True(run.RunUntil(() => EngineLoop.Find("ContentMilitary/_topPoolFactory/_prefab(Clone)/_txtName")?.GetComponent<Text>().text == "troops_total"));
				Assert.Equal(total, EngineLoop.Find("ContentMilitary/_topPoolFactory/_prefab(Clone)/_txtValue").GetComponent<Text>().text);
				Assert.Equal("general_info", EngineLoop.Find("ContentMilitary/_bottomPoolFactory/_prefab(Clone)/_txtName").GetComponent<Text>().text);
			}
		}

		/// <summary>The HUD's power and the profile's are the power tab's total, and an upgrade of the main house raises them.</summary>
		[Fact]
		public void TheHudsPowerIsThePowerTabsTotalAndGrowsWithAnUpgrade()
		{
			using (var run = new StartRun())
			{
				OpenTab(run, "powerTab");
				Assert.True(run.RunUntil(() => MapRun.TextOf("ContentPower/_txtTotalPower") == "128" && MapRun.TextOf("_powerPoints") == "128"));

				Assert.True(EngineLoop.Click("_closeButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow != WindowId.STATISTICS_WINDOW));
				// After the window closes, the profile shows the same 128, and its instant upgrade
				// must raise the HUD's power by 10, to 138.
				Assert.Equal("128", ProfileTests.OpenProfile(run).transform.Find("_txtPower").GetComponent<Text>().text);
				Assert.True(EngineLoop.Click("_instantUpgradeButton"));
				Assert.True(run.RunUntil(() => MapRun.TextOf("_powerPoints") == "138"));
			}
		}

		[Fact]
		public void TheHeroTabListsTheEnergyRowOnItsOwn()
		{
			using (var run = new StartRun())
			{
				OpenTab(run, "heroTab");
				Assert.True(run.RunUntil(() => Rows("ContentHero/_itemsPool").Contains("hero_energy_quantity_by_default 50 units")));
				Assert.Equal(2, Rows("ContentHero/_itemsPool").Length);
			}
		}

		[Fact]
		public void TheMilitaryGeneralInfoDetailsStayOpenWithEachRowOnItsOwn()
		{
			using (var run = new StartRun())
			{
				OpenTab(run, "militaryTab");
				Assert.True(run.Click("ContentMilitary/_bottomPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.WaitWindow(WindowId.STATISTICS_DETAIL_WINDOW));
				EngineLoop.RunFrames(5);

				Assert.True(EngineLoop.Find("46.StatisticsDetailWindow(Clone)").activeInHierarchy);
				Assert.Contains("tavern_capacity 10", Rows("_economyDetailsPoolFactory"));
				Assert.Contains("march_max_quantity 1", Rows("_economyDetailsPoolFactory"));
			}
		}

		/// <summary>Food's details: each three-column block (the buildings, the troops' upkeep) shows its own name and value, and each row its middle column (the level, the count).</summary>
		[Fact]
		public void TheFoodDetailsThreeColumnBlocksShowTheirNameAndEachRowsMiddleColumn()
		{
			using (var run = new StartRun())
			{
				OpenTab(run, "economicsTab");
				Assert.True(run.Click("ContentEconomics/_topPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.WaitWindow(WindowId.STATISTICS_DETAIL_WINDOW));
				EngineLoop.RunFrames(5);

				Assert.Equal("statistics: Food", MapRun.TextOf("46.StatisticsDetailWindow(Clone)/_title"));
				// Only the two block lines carry ContainerStatisticsView. The buildings block
				// shows no value, hence "bldngs ", and the troops' upkeep is the sum of its rows,
				// -10 - 5 - 3 = -18.
				Assert.Equal(new[] { "bldngs ", "res_troops_consuming -18" }, Rows("_threeColumnsItemsPoolFactory"));
				// Rows other than "_header" are joined as name, middle and value. The farm at
				// level 1 gives 150, and each unit's count matches its upkeep, as 10 against -10.
				Assert.Equal(new[] { "Farm 1 150", "unit_unit_bigbro_001 10 -10", "unit_unit_shooter_01 5 -5", "unit_keeker_001 3 -3" },
					EngineLoop.Find("_threeColumnsItemsPoolFactory").GetComponentsInChildren<ThreeColumnsStatisticsView>().Where(row => row.name != "_header")
						.Select(row => string.Join(" ", new[] { "_txtName", "_txtMiddleValue", "_txtValue" }.Select(t => row.transform.Find(t).GetComponent<Text>().text))));
			}
		}
	}
}
