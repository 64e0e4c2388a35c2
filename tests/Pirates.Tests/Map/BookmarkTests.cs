using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Types;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	/// <summary>Bookmarks as the server keeps them from an earlier session (coordinates, colour, comment), after a new sign-in.</summary>
	[Collection("Engine")]
	public class BookmarkTests
	{
		/// <summary>The Rival's base bookmarked green as "Rival den", the wood deposit yellow and the player's own base with no comment; the bookmarks list opened.</summary>
		private static void OpenBookmarks(StartRun run)
		{
			// Each entry's index is its colour, read back as the row frame bookmark_frame_2 or
			// bookmark_frame_3. Entries with an empty comment are titled from their cell: the
			// deposit as map_deposit_wood, the player's base as Player.
			run.Server.Player["map"]["favorites"] = JArray.Parse("[{'coords': {'x': 360, 'y': 700}, 'createTime': 1, 'index': 2, 'comment': 'Rival den'},"
				+ " {'coords': {'x': 353, 'y': 697}, 'createTime': 2, 'index': 3, 'comment': ''},"
				+ " {'coords': {'x': 350, 'y': 700}, 'createTime': 3, 'index': 0, 'comment': ''}]");
			run.OpenMap();
			Assert.True(run.Click("Map - ArchipelagoHud(Clone)/_favouriteButton"));
			Assert.True(run.WaitWindow(WindowId.MAP_FAVOURITES));
			EngineLoop.RunFrames(2);
		}

		/// <summary>The list opened and its first bookmark's editor open; the bookmark updates the game sends from then on.</summary>
		private static ConcurrentQueue<JToken> EditFirstBookmark(StartRun run)
		{
			var sent = new ConcurrentQueue<JToken>();
			run.Server.REQUEST += (name, args) => { if (name == "mapUpdateFavorite") sent.Enqueue(args); };
			OpenBookmarks(run);
			Assert.True(run.Click(Row(1, "_editButton")));
			Assert.True(run.WaitWindow(WindowId.MAP_EDIT_FAVOURITE));
			return sent;
		}

		private static string Row(int row, string part)
		{
			// For example, Row(1, "_editButton") gives
			// "_content/BookmarkItem(Clone)#1/_editButton"; row 1 holds the first bookmark.
			return "_content/BookmarkItem(Clone)#" + row + "/" + part;
		}

		private static string Frame(int row)
		{
			// The sprite's name carries the colour index, e.g. bookmark_frame_2 for the green
			// bookmark.
			return EngineLoop.Find(Row(row, "_frameImage")).GetComponent<UnityEngine.UI.Image>().sprite.name;
		}

		[Fact]
		public void TheListNamesEachBookmarkByItsCommentOrItsCellAndShowsItsColour()
		{
			using (var run = new StartRun())
			{
				OpenBookmarks(run);
				Assert.Equal("Rival den", MapRun.TextOf(Row(1, "_bookmarkTitle")));
				Assert.Equal("map_deposit_wood", MapRun.TextOf(Row(2, "_bookmarkTitle")));
				Assert.Equal("Player", MapRun.TextOf(Row(3, "_bookmarkTitle")));
				Assert.Equal("bookmark_frame_2", Frame(1));
				Assert.Equal("bookmark_frame_3", Frame(2));
			}
		}

		[Fact]
		public void AGreenBookmarksCommentEditedFromTheListKeepsItGreenAndANewOneStartsOnTheFirstColour()
		{
			using (var run = new StartRun())
			{
				var sent = EditFirstBookmark(run);
				Assert.True(run.RunUntil(() => EngineLoop.Type("_commentInput", "Rival home")));
				Assert.True(run.Click("_saveButton/_button"));

				Assert.True(run.RunUntil(() => sent.Any() && MapRun.TextOf(Row(1, "_bookmarkTitle")) == "Rival home"));
				// Only the comment was typed, yet the update still sends index 2, so the colour is
				// kept.
				Assert.Equal(2, (int)sent.Single()["index"]);
				Assert.Equal("bookmark_frame_2", Frame(1));
				// Skip(1) drops the marker's own transform, so exactly one green landmark must be
				// its only child.
				Assert.Equal(new[] { "map_landmark_green(Clone)" }, EngineLoop.Find("Favourite (360, 700)").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));

				run.Get<IWindowsManager>().CloseAll();
				// A new bookmark for the NPC at (348, 698) must open on the first colour toggle,
				// not the green just saved.
				run.TapCell(348, 698);
				Assert.True(run.WaitWindow(WindowId.MAP_NPC_INFO));
				Assert.True(run.Click("NpcInfoPopup(Clone)/_favouriteButton"));
				Assert.True(run.RunUntil(() => EngineLoop.Find("_color0") != null));
				Assert.True(EngineLoop.Find("_color0").GetComponent<UnityEngine.UI.Toggle>().isOn);
			}
		}

		[Fact]
		public void ABookmarkRecolouredFromTheListKeepsItsComment()
		{
			using (var run = new StartRun())
			{
				var sent = EditFirstBookmark(run);
				Assert.True(run.Click("_color1"));
				Assert.True(run.Click("_saveButton/_button"));

				Assert.True(run.RunUntil(() => sent.Any()));
				// Choosing _color1 sends index 1 along with the unchanged comment.
				Assert.Equal(1, (int)sent.Single()["index"]);
				Assert.Equal("Rival den", (string)sent.Single()["comment"]);
			}
		}

		[Fact]
		public void ABookmarkSavedAfterTheMapIsLeftAndOpenedAgainShowsOneMarker()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				// Leaving the map and opening it again before bookmarking must still give one
				// marker, not one per visit.
				Assert.True(run.Click("_exitButton"));
				Assert.True(run.RunUntil(() => run.Get<GameStateManager>().Current == GameState.PLAYER_BASE));
				run.OpenMap();
				run.BookmarkBase(360, 700);
				Assert.True(run.RunUntil(() => EngineLoop.Find("Favourite (360, 700)") != null));
				// The extra frames give a duplicate loader time to appear before Assert.Single
				// counts the loaders named for the cell.
				EngineLoop.RunFrames(10);
				Assert.Single(Object.FindObjectsOfType<global::Utilities.ViewLoader>(), v => v.name == "Favourite (360, 700)");
			}
		}
	}
}
