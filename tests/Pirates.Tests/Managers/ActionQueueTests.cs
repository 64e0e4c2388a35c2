/*
 * Drives the started game's action manager with queues of food-spending actions, then checks the
 * player's food and which of the two callbacks ran. Each test waits for a signed-in profile and
 * seeds 300 food through PrepareStorage. It then hands AddAction a complete callback, a cancel
 * callback and the actions in their order. In the first two tests the checks follow AddAction with
 * no frames run, so those actions run within that call. The confirmation test instead runs frames
 * until the window shows, then resumes the queue through the window's data.
 */
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Tests.Start;
using Pirates.Types;
using Records;
using Records.Initialization;
using Types;
using Xunit;

namespace Pirates.Tests.Managers
{
	/// <summary>The action pipeline of the started game: its action manager, the player's storage and the windows.</summary>
	[Collection("Engine")]
	public class ActionQueueTests
	{
		/// <summary>
		/// The food resource's id as an int, the key used both for the item record and for every
		/// storage read and write.
		/// </summary>
		private const int Food = (int)ResourceType.FOOD;

		private static ItemStorage PrepareStorage(StartRun run, int food)
		{
			// The storage tells about a resource only when the item table knows it as one.
			run.Get<ItemsMap>().Parse(new[] { new ItemRecord { id = Food, level = 1, type = ItemTypes.Resource } });
			var storage = run.Get<ItemManager>().UserStorage;
			// Food is set and read at level 1, the level of the item record, so every
			// GetItemValue(Food, 1) below reads this value.
			storage.SetItemValue(Food, food, 1);
			return storage;
		}

		[Fact]
		public void QueueRunsItsActionsInOrderAndCompletes()
		{
			using (var run = new StartRun())
			{
				// Runs frames until the profile holds a user id, so the actions run for a
				// signed-in player.
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserId != 0));
				var storage = PrepareStorage(run, 300);
				var result = new List<string>();

				run.Get<global::Managers.ActionManager>().AddAction(() => result.Add("complete"), () => result.Add("cancel"),
					new DecreaseResources(Food, 100), new DecreaseResources(Food, 50));

				// 300 − 100 − 50 = 150, read with no frames run after AddAction, so both spends
				// ran inside that call.
				Assert.Equal(150, storage.GetItemValue(Food, 1));
				Assert.Equal(new[] { "complete" }, result);
			}
		}

		[Fact]
		public void FailedActionCancelsTheRestOfItsQueue()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserId != 0));
				var storage = PrepareStorage(run, 300);
				var result = new List<string>();

				run.Get<global::Managers.ActionManager>().AddAction(() => result.Add("complete"), () => result.Add("cancel"),
					new DecreaseResources(Food, 100), new ActionFail(), new DecreaseResources(Food, 100));

				// Only the first spend took effect: 300 − 100 = 200. The spend queued after
				// ActionFail never ran, and the cancel callback ran instead of complete.
				Assert.Equal(200, storage.GetItemValue(Food, 1));
				Assert.Equal(new[] { "cancel" }, result);
			}
		}

		[Fact]
		public void QueueWaitsForAnActionThatCompletesLater()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserId != 0));
				var storage = PrepareStorage(run, 300);
				var windows = run.Get<IWindowsManager>();
				var result = new List<string>();

				// The confirmation waits for the player's answer before the spending runs.
				run.Get<global::Managers.ActionManager>().AddAction(() => result.Add("complete"), () => result.Add("cancel"),
					new ActionConfirm("title", "text"), new DecreaseResources(Food, 100));
				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW || windows.CurrentWindow == WindowId.CONFIRMATION_WINDOW));
				Assert.Empty(result);
				// Still 300: the spend is held behind the open confirmation.
				Assert.Equal(300, storage.GetItemValue(Food, 1));

				var data = (Pirates.UI.WindowsData.ConfirmationWindowData)windows.GetWindowData(WindowId.CONFIRMATION_WINDOW);
				// Accepting through the window's data resumes the queue at once, and the spend and
				// the complete callback follow with no further frames.
				data.CallAction();

				Assert.Equal(200, storage.GetItemValue(Food, 1));
				Assert.Equal(new[] { "complete" }, result);
			}
		}
	}
}
