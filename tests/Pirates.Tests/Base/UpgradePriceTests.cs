/*
 * Checks upgrade prices on the main house, as both the server's counts and the HUD show them. The
 * instant upgrade costs gems. A started and then cancelled upgrade takes wood and gives it back.
 * Both tests open the upgrade through OpenMainHouseUpgrade, then compare the HUD text with
 * PriceFormat.Format of the expected number, so the checks do not depend on how the HUD shortens
 * numbers.
 */
using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Utilities;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	/// <summary>What an upgrade costs, as the HUD and the server count it: an instant upgrade's gems, a cancel's refund.</summary>
	[Collection("Engine")]
	public class UpgradePriceTests
	{
		/// <summary>
		/// Reads the HUD's text for one resource slot, such as _wood or _gems.
		/// </summary>
		private static string Hud(string resource)
		{
			return EngineLoop.Find("Resource - Hud(Clone)/" + resource + "/_resourceText").GetComponent<UnityEngine.UI.Text>().text;
		}

		/// <summary>The main house's upgrade opened from the start: a tap on it, then its ring menu's upgrade (the profile's info tab).</summary>
		private static LocationBuilding OpenMainHouseUpgrade(StartRun run)
		{
			Assert.True(run.ReachBase());
			EngineLoop.RunFrames(2);
			var location = run.Get<LocationModel>().Current;
			var mainHouse = location.Managers.Get<LocationBuildingManager>().Get(1);
			BaseTests.Tap(location, mainHouse);
			// The ring menu's button comes up over frames after the tap. Find can return it while
			// it is still inactive, so activeSelf is checked too.
			Assert.True(run.RunUntil(() => EngineLoop.Find("UpgradeButton(Clone)") != null && EngineLoop.Find("UpgradeButton(Clone)").activeSelf));
			Assert.True(EngineLoop.Click("UpgradeButton(Clone)/_button"));
			// For the main house the upgrade opens the PERSONAL_ACCOUNT window, not INFO_UPGRADE
			// as for the tavern. The two extra frames let the container lay out before the tests
			// read it.
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.PERSONAL_ACCOUNT && EngineLoop.Find("_upgradeContainer") != null));
			EngineLoop.RunFrames(2);
			return mainHouse;
		}

		[Fact]
		public void TheMainHouseIsUpgradedAtOnceForTheGemsItsWindowShows()
		{
			using (var run = new StartRun())
			{
				var mainHouse = OpenMainHouseUpgrade(run);
				// The window asks 10 gems. After the instant upgrade, item 1 falls to 490 and wood
				// (item 3) stays at 1000.
				Assert.Equal("10", EngineLoop.Find("_instantUpgardePrice").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(EngineLoop.Click("_instantUpgradeButton"));
				// The level must change both in the client's building and in the server's first
				// building entry.
				Assert.True(run.RunUntil(() => mainHouse.Level == 2 && (int)run.Server.Player["location"]["buildings"][0]["level"] == 2));
				Assert.True(run.RunUntil(() => Hud("_gems") == PriceFormat.Format(490)));
				Assert.Equal(490, run.Server.ItemCount(1));
				Assert.Equal(1000, run.Server.ItemCount(3));
				Assert.Equal(PriceFormat.Format(1000), Hud("_wood"));
			}
		}

		[Fact]
		public void ACancelledUpgradeGivesTheWoodBackOnTheHud()
		{
			using (var run = new StartRun())
			{
				var mainHouse = OpenMainHouseUpgrade(run);
				var logged = Common.Utilities.Logger.Current.Logs;
				Assert.True(EngineLoop.Click("_upgradeButton"));
				// Starting the upgrade takes 400 wood: 1000 drops to 600, on the server and on the
				// HUD.
				Assert.True(run.RunUntil(() => run.Server.ItemCount(3) == 600 && Hud("_wood") == PriceFormat.Format(600)));
				// The server's answer reached the client before the cancel (a late one would start the upgrade again).
				Assert.True(run.RunUntil(() => Common.Utilities.Logger.Current.Logs.Except(logged).Any(l => l.ToString().EndsWith("[Packet] buildingsUpgrade"))));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_discardUpgradeButton") != null && EngineLoop.Find("_discardUpgradeButton").activeInHierarchy));

				Assert.True(EngineLoop.Click("_discardUpgradeButton"));
				// The confirmation popup needs two frames before its button can be clicked.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.ConfirmationWindowView>() != null));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_confirmationButton"));
				// The cancel sends actionCancel and gives back all 400 wood, 600 back to 1000.
				// Gold is unchanged and the main house stays at level 1.
				Assert.True(run.RunUntil(() => run.Requests.Contains("actionCancel") && run.Server.ItemCount(3) == 1000));
				Assert.True(run.RunUntil(() => Hud("_wood") == PriceFormat.Format(1000)));
				Assert.Equal(PriceFormat.Format(1000), Hud("_gold"));
				Assert.Equal(1, mainHouse.Level);
			}
		}
	}
}
