/*
 * Tests the profile reached from the bastion: renaming the player and the base, changing the
 * avatar with an item or for gems, and the bastion's statistics. Helpers open the profile through
 * the bastion's ring menu and, from it, the rename popup or the avatar window. Others add an item
 * to the server's player JSON or ask whether the server still has one. Tests edit the server data
 * before opening. They then check what reached the server, what the client holds and whether the
 * item was used.
 */
using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Map;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Base;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ProfileTests
	{
		/// <summary>The profile opened as the player does: a tap on the bastion, its ring menu's upgrade (the profile window).</summary>
		internal static ProfileAccountTabView OpenProfile(StartRun run)
		{
			Assert.True(run.ReachBase());
			// Two frames let the location settle before its building 1 is tapped.
			EngineLoop.RunFrames(2);
			var location = run.Get<LocationModel>().Current;
			BaseTests.Tap(location, location.Managers.Get<LocationBuildingManager>().Get(1));
			// The upgrade button comes up with the ring menu, so it is waited for before the
			// click.
			Assert.True(run.RunUntil(() => EngineLoop.Find("UpgradeButton(Clone)") != null && EngineLoop.Find("UpgradeButton(Clone)").activeSelf));
			Assert.True(EngineLoop.Click("UpgradeButton(Clone)/_button"));
			var windows = run.Get<IWindowsManager>();
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.PERSONAL_ACCOUNT && Object.FindObjectOfType<PersonalAccountWindowView>() != null));
			EngineLoop.RunFrames(2);
			return Object.FindObjectOfType<PersonalAccountWindowView>().ProfileAccountTabView;
		}

		/// <summary>The rename popup of the profile's button (the player's or the base's name).</summary>
		private static ChangeHeroNameView OpenRename(StartRun run, string button)
		{
			Assert.True(Ui.Click(OpenProfile(run), button));
			Assert.True(run.RunUntil(() => Ui.Live<ChangeHeroNameView>().Length == 1));
			// Two frames let the popup finish setting up before the test types into it.
			EngineLoop.RunFrames(2);
			return Ui.Live<ChangeHeroNameView>()[0];
		}

		/// <summary>The player owns one item of the design's item id (a rename, an avatar change...).</summary>
		private static void GiveItem(StartRun run, int id)
		{
			((JArray)run.Server.Player["location"]["items"]).Add(JToken.Parse("{\"id\": " + id + ", \"level\": 1, \"count\": 1}"));
		}

		private static bool Owns(StartRun run, int id)
		{
			// The answer comes from the server's count, not the client's, so it shows what was
			// really spent.
			return run.Server.ItemCount(id) > 0;
		}

		/// <summary>The avatar window from the profile's button.</summary>
		private static PlayerAvatarWindowView OpenAvatars(StartRun run)
		{
			Assert.True(Ui.Click(OpenProfile(run), "_btnChangeAvatar"));
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.PLAYER_AVATAR && Ui.Live<PlayerAvatarWindowView>().Length == 1));
			EngineLoop.RunFrames(2);
			return Ui.Live<PlayerAvatarWindowView>()[0];
		}

		[Fact]
		public void AnEmptyNameIsRefusedAndANewOneRenamesThePlayerForARenameItem()
		{
			using (var run = new StartRun())
			{
				var popup = OpenRename(run, "_btnChangeName");
				// A name of spaces only must not be sent; ten frames give any request time to
				// leave before the check.
				Assert.True(EngineLoop.Type("_inputName", "   "));
				Assert.True(Ui.Click(popup, "_applyButton"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeName", run.Requests);

				Assert.True(EngineLoop.Type("_inputName", "Blackbeard"));
				Assert.True(Ui.Click(popup, "_applyButton"));
				Assert.True(run.RunUntil(() => run.Get<ChangeNameManager>().UserName == "Blackbeard"));
				Assert.Equal("Blackbeard", (string)run.Server.Player["userInfo"]["name"]);
				// After the rename, item 105's count is 0 in the server data.
				Assert.Equal(0, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 105)["count"]);
			}
		}
	

		[Fact]
		public void AnAvatarChosenInTheProfileIsSentAndKeptForTheAvatarItem()
		{
			using (var run = new StartRun())
			{
				GiveItem(run, 106);
				var window = OpenAvatars(run);
				// The avatar1 toggle selects the icon the server then holds as "icon_2".
				Assert.True(Ui.Click(window, "avatar1Toggle"));
				Assert.True(Ui.Click(window, "_btnApply"));
				Assert.True(run.RunUntil(() => (string)run.Server.Player["userInfo"]["icon"] == "icon_2"));
				Assert.Equal("icon_2", run.Get<PlayerProfile>().PlayerInfo.UserAvatar);
				Assert.False(Owns(run, 106));
				// A successful change also closes the avatar window.
				Assert.True(run.RunUntil(() => Ui.Live<PlayerAvatarWindowView>().Length == 0));
			}
		}

		[Fact]
		public void TheAvatarInUseIsNotSentAndAServerRefusalGivesTheOldOneBack()
		{
			using (var run = new StartRun())
			{
				GiveItem(run, 106);
				var window = OpenAvatars(run);
				// Applying with the current avatar still selected must send nothing.
				Assert.True(Ui.Click(window, "_btnApply"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeIcon", run.Requests);

				// The server no longer has the item the client shows.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 106)["count"] = 0;
				Assert.True(Ui.Click(window, "avatar1Toggle"));
				Assert.True(Ui.Click(window, "_btnApply"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("changeIcon")));
				// After the refusal the client falls back to "icon_1", the same as the server.
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserAvatar == "icon_1"));
				Assert.Equal("icon_1", (string)run.Server.Player["userInfo"]["icon"]);
			}
		}

		[Fact]
		public void WithAnAvatarNotInTheListNothingIsSelectedAndApplyKeepsTheItem()
		{
			using (var run = new StartRun())
			{
				// The player's icon is none of the listed avatars, so the window opens with none selected.
				run.Server.Player["userInfo"]["icon"] = "icon_old";
				GiveItem(run, 106);
				var window = OpenAvatars(run);
				// Apply must send nothing while no avatar is selected, leaving the icon and the
				// item as they were.
				Assert.True(Ui.Click(window, "_btnApply"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeIcon", run.Requests);
				Assert.Equal("icon_old", run.Get<PlayerProfile>().PlayerInfo.UserAvatar);
				Assert.True(Owns(run, 106));
			}
		}

		[Fact]
		public void TheBaseIsRenamedFromTheProfileForABaseNameItem()
		{
			using (var run = new StartRun())
			{
				GiveItem(run, 107);
				var popup = OpenRename(run, "_btnChangeTownName");
				// The base name starts as "Player".
				Assert.Equal("Player", run.Get<MapUserManager>().BaseName);
				Assert.True(EngineLoop.Type("_inputName", "Tortuga"));
				Assert.True(Ui.Click(popup, "_applyButton"));
				Assert.True(run.RunUntil(() => run.Get<MapUserManager>().BaseName == "Tortuga"));
				Assert.Equal("Tortuga", (string)run.Server.Player["userInfo"]["baseName"]);
				// Renaming the base leaves the player's own name as it was.
				Assert.Equal("Player", run.Get<ChangeNameManager>().UserName);
				Assert.False(Owns(run, 107));
				Assert.True(run.RunUntil(() => Ui.Live<ChangeHeroNameView>().Length == 0));
			}
		}
	

		[Fact]
		public void TheBastionsStatisticsShowTheBasesHourlyIncomeAndAResourcesDetails()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				EngineLoop.RunFrames(2);
				var location = run.Get<LocationModel>().Current;
				BaseTests.Tap(location, location.Managers.Get<LocationBuildingManager>().Get(1));
				Assert.True(run.RunUntil(() => EngineLoop.Find("StatisticButton(Clone)") != null && EngineLoop.Find("StatisticButton(Clone)").activeSelf));
				Assert.True(EngineLoop.Click("StatisticButton(Clone)/_button"));
				var windows = run.Get<IWindowsManager>();
				// The statistics window is ready once five resource rows are live.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.STATISTICS_WINDOW && Ui.Live<ContainerStatisticsWithIconView>().Length == 5));

				// The expected value is the location's hourly food rate, rounded the same way and
				// turned to text.
				var food = global::Locations.PathSearchers.MathHelper.Round(location.Get<ResourceLogic>().GetHourlyRate(Pirates.Types.ResourceId.Food, true)).ToString();
				var row = Ui.Live<ContainerStatisticsWithIconView>().First(r => r.transform.Find("_txtName").GetComponent<Text>().text == "Food");
				// The row's text starts with the rate followed by a space; the detail header below
				// must be the rate alone.
				Assert.StartsWith(food + " ", row.transform.Find("_txtValue").GetComponent<Text>().text);
				Assert.True(Ui.Click(row, "_btnItem"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.STATISTICS_DETAIL_WINDOW && Ui.Live<StatisticsDetailWindowView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.Equal(food, Ui.Live<StatisticsDetailWindowView>()[0].transform.Find("Header/ResourceEconomyHeader/_txtValue").GetComponent<Text>().text);
			}
		}
	

		[Fact]
		public void WithoutAnAvatarItemTheAvatarIsBoughtForGemsAndShortOfGemsNothingIsSent()
		{
			using (var run = new StartRun())
			{
				// The first run has no avatar item, so the avatar must be bought with item 1.
				var window = OpenAvatars(run);
				Assert.True(Ui.Click(window, "avatar1Toggle"));
				Assert.True(Ui.Click(window, "_btnBuy"));
				Assert.True(run.RunUntil(() => (string)run.Server.Player["userInfo"]["icon"] == "icon_2"));
				// Item 1's count must be 400 after the purchase.
				Assert.Equal(400, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"]);
				Assert.False(Owns(run, 106));
				Assert.Equal("icon_2", run.Get<PlayerProfile>().PlayerInfo.UserAvatar);
			}
			using (var run = new StartRun())
			{
				// With item 1 cut to 50, the purchase must stop at a confirmation popup.
				run.Server.Player["location"]["items"].First(i => (int)i["id"] == 1)["count"] = 50;
				var window = OpenAvatars(run);
				Assert.True(Ui.Click(window, "avatar1Toggle"));
				Assert.True(Ui.Click(window, "_btnBuy"));
				var windows = run.Get<IWindowsManager>();
				// The game offers gems instead.
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW));
				// Ten frames give any request time to leave before checking that neither the icon
				// change nor the purchase was sent.
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeIcon", run.Requests);
				Assert.DoesNotContain("buyItem", run.Requests);
				Assert.Equal("icon_1", run.Get<PlayerProfile>().PlayerInfo.UserAvatar);
			}
		}
	}
}
