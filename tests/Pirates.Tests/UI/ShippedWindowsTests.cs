/*
 * Exercises shipped windows end to end through a StartRun: each test reaches the map or the base,
 * drives the UI by clicking named objects and waiting on RunUntil, then checks both the server's
 * player JSON and the views' texts, sprites and toggles. The Bookmark helper saves one map
 * favourite and closes every window, so several can be saved in a row. TextOf reads a label from a
 * row or view by its child's name.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Map;
using Pirates.Tests.Start;
using Pirates.Types;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.UI
{
	/// <summary>The windows whose plain prefabs hold the parts their code reads, each used from the start as a user would.</summary>
	[Collection("Engine")]
	public class ShippedWindowsTests
	{
		private static string TextOf(Transform row, string name)
		{
			// Inactive children are searched too, and the transform's own Text counts; First
			// throws when no Text of that name exists, which fails the test.
			return row.GetComponentsInChildren<UnityEngine.UI.Text>(true).First(t => t.name == name).text;
		}

		/// <summary>The cell's popup, its bookmark button, a colour and a comment, saved.</summary>
		private static void Bookmark(StartRun run, int x, int y, WindowId popup, string favouriteButton, string colour, string comment)
		{
			// The popup's id depends on what stands at the cell, so the caller passes the window
			// to wait for and its bookmark button.
			run.TapCell(x, y);
			Assert.True(run.WaitWindow(popup));
			Assert.True(run.Click(favouriteButton));
			Assert.True(run.WaitWindow(WindowId.MAP_EDIT_FAVOURITE));
			Assert.True(run.Click(colour));
			Assert.True(EngineLoop.Type("_commentInput", comment));
			Assert.True(run.Click("_addButton/_button"));
			// Only x is compared, so two bookmarks in one test need different x values, as 360 and
			// 348 are below.
			Assert.True(run.RunUntil(() => run.Server.Player["map"]["favorites"].Any(f => (int)f["coords"]["x"] == x)));
			// Without this the next cell tap would land on the still-open favourite windows
			// instead of the map.
			run.Get<IWindowsManager>().CloseAll();
		}

		[Fact]
		public void TwoBookmarksAreSavedWithTheColoursChosenAndTheCommentsTyped()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				Bookmark(run, 360, 700, WindowId.MAP_PLAYER_BASE_INFO, "PlayerBasePopup(Clone)/_favouriteButton", "_color2", "Rival's harbour");
				Bookmark(run, 348, 698, WindowId.MAP_NPC_INFO, "NpcInfoPopup(Clone)/_favouriteButton", "_color4", "Pirate nest");

				lock (run.Server)
				{
					var favorites = run.Server.Player["map"]["favorites"];
					// The chosen colour comes back as the entry's index, so "_color2" with
					// "Rival's harbour" reads "2:Rival's harbour"; Single fails on zero or
					// duplicate entries at that x.
					Assert.Equal("2:Rival's harbour", favorites.Where(f => (int)f["coords"]["x"] == 360).Select(f => f["index"] + ":" + f["comment"]).Single());
					Assert.Equal("4:Pirate nest", favorites.Where(f => (int)f["coords"]["x"] == 348).Select(f => f["index"] + ":" + f["comment"]).Single());
				}

				// The global prefix is needed because, inside Pirates.Tests, a bare Map resolves
				// to the Pirates.Tests.Map namespace.
				var saved = run.Get<global::Map.MapFavoriteManager>();
				Assert.Equal("Rival's harbour", saved.GetComment(new Point(360, 700)));
				Assert.Equal(4, saved.GetIndex(new Point(348, 698)));

				Assert.True(run.Click("Map - ArchipelagoHud(Clone)/_favouriteButton"));
				Assert.True(run.WaitWindow(WindowId.MAP_FAVOURITES));
				EngineLoop.RunFrames(2);
				// Rows are keyed by their title text; ToDictionary throws if two rows share a
				// title, so the count check below also proves there are no extra rows.
				var rows = EngineLoop.Find("BookmarksWindow(Clone)/_content").GetComponentsInChildren<MapFavouritePlaceholderView>()
					.ToDictionary(row => TextOf(row.transform, "_bookmarkTitle"), row => row.transform.Find("_frameImage").GetComponent<UnityEngine.UI.Image>().sprite.name);
				Assert.Equal(2, rows.Count);
				// The frame sprite carries the colour number, so colour 2 gives
				// "bookmark_frame_2".
				Assert.Equal("bookmark_frame_2", rows["Rival's harbour"]);
				Assert.Equal("bookmark_frame_4", rows["Pirate nest"]);
			}
		}

		[Fact]
		public void TheBagsRowsShowTheirOwnNamesAndCountsUnderTheItemsTitle()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_objectsButton"));
				// The window opens on its shop tab; its first item must exist before the toggles
				// are switched.
				Assert.True(run.RunUntil(() => EngineLoop.Find("_shopChestsContent/_shopItem(Clone)") != null));
				EngineLoop.RunFrames(2);
				// The owned-items tab comes first, then its "others" sub-tab, whose rows are read
				// below.
				Assert.True(EngineLoop.Click("_myObjectsToggle"));
				Assert.True(EngineLoop.Click("_othersToggle"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_myOthersContent/_myItem(Clone)") != null));
				EngineLoop.RunFrames(2);

				var rows = EngineLoop.Find("_myOthersContent").GetComponentsInChildren<Pirates.ObjectsWindow.MyObjView>()
					.ToDictionary(row => TextOf(row.transform, "_myName"), row => TextOf(row.transform, "_myCount"));
				// The dictionary maps each row's name text to its count text, so each assertion
				// ties a name to its own count.
				Assert.Equal("1", rows["rename"]);
				Assert.Equal("2", rows["hero_exp_100"]);
				Assert.Equal("items", EngineLoop.Find("22.ObjectsWindow(Clone)/_title").GetComponent<UnityEngine.UI.Text>().text);
			}
		}

		[Fact]
		public void AnEventsBonusPopupStaysOpenWithItsText()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_competitionButton"));
				Assert.True(run.Click("_eventsPoolFactory/_prefab(Clone)/_btnItem"));
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.EVENT_BONUS_INFO && Object.FindObjectOfType<EventBonusInfoPopUpView>() != null));
				// The popup is checked again after thirty frames, so a popup that closes itself
				// right after opening fails.
				EngineLoop.RunFrames(30);

				Assert.Equal(WindowId.EVENT_BONUS_INFO, windows.CurrentPopup);
				var popup = Object.FindObjectOfType<EventBonusInfoPopUpView>();
				Assert.True(popup.gameObject.activeInHierarchy);
				Assert.Equal("bonus_wood_description", TextOf(popup.transform, "_txtDescription"));
				// Only that the time text is filled is checked, since its value changes with the
				// clock.
				Assert.NotEqual("", TextOf(popup.transform, "_txtTime"));
			}
		}

		[Fact]
		public void ACompetitionsDetailsShowItsTitleAndTime()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_competitionButton"));
				Assert.True(run.Click("_activeCompetitionsPoolFactory/_prefab(Clone)/_btnItem"));
				// Both the window id and a live view are required, because the id can be set
				// before the view exists.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.EVENT_DETAILS && Object.FindObjectOfType<DetailEventWindowView>() != null));
				EngineLoop.RunFrames(5);

				var details = Object.FindObjectOfType<DetailEventWindowView>().transform;
				Assert.Equal("competition_builder", TextOf(details, "_title"));
				Assert.NotEqual("", TextOf(details, "_txtTime"));
			}
		}

		[Fact]
		public void ANotificationGroupSwitchedOffIsStillOffWhenTheWindowOpensAgain()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				Assert.True(EngineLoop.Click("_menuButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Click("_settingsButton/_button")));
				Assert.True(run.Click("_pushSettingsButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_settingsGroupsContainer/GroupItem(Clone)/GroupModes/GroupOff") != null));
				EngineLoop.RunFrames(2);
				Assert.Equal("push_notif_bldngs", EngineLoop.Find("_settingsGroupsContainer/GroupItem(Clone)/GroupTitle").GetComponent<UnityEngine.UI.Text>().text);

				// The manager is checked right after the click, before reopening, to separate
				// saving from redisplay.
				Assert.True(EngineLoop.Click("_settingsGroupsContainer/GroupItem(Clone)/GroupModes/GroupOff"));
				Assert.Equal(GroupMode.OFF, run.Get<LocalNotificationSettingsManager>().GetGroupSettings(NotificationGroup.BUILDINGS));

				Assert.True(EngineLoop.Click("29.PushNotificationsWindow(Clone)/_closeButton"));
				// Reopening through the menu is only meaningful once the settings window is no
				// longer current.
				Assert.True(run.RunUntil(() => windows.CurrentWindow != WindowId.LOCAL_NOTIFICATION_SETTINGS));
				Assert.True(run.Click("_menuButton"));
				Assert.True(run.Click("_settingsButton/_button"));
				Assert.True(run.Click("_pushSettingsButton"));
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.LOCAL_NOTIFICATION_SETTINGS
					&& EngineLoop.Find("_settingsGroupsContainer/GroupItem(Clone)/GroupModes/GroupOff") != null));
				EngineLoop.RunFrames(2);
				// On reopening, the toggles must come from the saved setting: Off on, text and
				// audio off.
				Assert.True(EngineLoop.Find("_settingsGroupsContainer/GroupItem(Clone)/GroupModes/GroupOff").GetComponent<UnityEngine.UI.Toggle>().isOn);
				Assert.False(EngineLoop.Find("_settingsGroupsContainer/GroupItem(Clone)/GroupModes/GroupTextAndAudio").GetComponent<UnityEngine.UI.Toggle>().isOn);
			}
		}
	}
}
