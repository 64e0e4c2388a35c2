/*
 * Checks a food requirement through the validation manager as a building level change, then hands
 * the results to the action manager with success and cancel callbacks. With enough food, the cost
 * is paid at once and success runs. With too little, a purchase window opens, and closing it
 * cancels the action without paying anything. Each test waits for a signed-in profile and seeds
 * food through PrepareStorage before it validates.
 */
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Tests.Start;
using Pirates.Types;
using Records;
using Records.Initialization;
using Types;
using Xunit;

namespace Pirates.Tests.Managers
{
	/// <summary>A building upgrade's resource requirement, checked and paid through the game's validation and actions.</summary>
	[Collection("Engine")]
	public class RequirementTests
	{
		private const int Food = (int)ResourceType.FOOD;

		/// <summary>
		/// The results come back through an out list, and the tests read only its first entry, the
		/// food check.
		/// </summary>
		private static List<ValidationResult> Validate(StartRun run, int cost)
		{
			List<ValidationResult> results;
			run.Get<ValidationManager>().ValidateCustomResourceCount(new Dictionary<int, int> { { Food, cost } }, out results,
				GameActionType.ChangeLevel, GameObjectType.Building);
			return results;
		}

		private static ItemStorage PrepareStorage(StartRun run, int food)
		{
			// Registers food as a resource item so that the storage and the validation count it at
			// level 1.
			run.Get<ItemsMap>().Parse(new[] { new ItemRecord { id = Food, level = 1, type = ItemTypes.Resource } });
			var storage = run.Get<ItemManager>().UserStorage;
			storage.SetItemValue(Food, food, 1);
			return storage;
		}

		[Fact]
		public void MetRequirementIsPaidAndTheActionGoesOn()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserId != 0));
				var storage = PrepareStorage(run, 500);
				var results = Validate(run, 300);
				// 500 food covers the cost of 300, so the first result is valid.
				Assert.True(results[0].IsValid);
				var result = new List<string>();

				run.Get<global::Managers.ActionManager>().AddAction(results, null, () => result.Add("success"), () => result.Add("cancel"));

				// 500 − 300 = 200, read with no frames run, so the payment happened inside
				// AddAction.
				Assert.Equal(200, storage.GetItemValue(Food, 1));
				Assert.Equal(new[] { "success" }, result);
			}
		}

		[Fact]
		public void ShortRequirementBlocksTheAction()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.UserId != 0));
				var storage = PrepareStorage(run, 100);
				var windows = run.Get<IWindowsManager>();
				var results = Validate(run, 300);
				// 100 food falls short of 300, so the requirement fails.
				Assert.False(results[0].IsValid);
				var result = new List<string>();

				run.Get<global::Managers.ActionManager>().AddAction(results, null, () => result.Add("success"), () => result.Add("cancel"));

				// Short of food: the purchase window opens and nothing is paid or done.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.BUY_AND_USE_OBJECT));
				Assert.Empty(result);
				Assert.Equal(100, storage.GetItemValue(Food, 1));

				// The player closes it without buying: the action is cancelled.
				windows.Close(WindowId.BUY_AND_USE_OBJECT);

				// The cancel arrives on a later frame, so frames run until a callback fires.
				Assert.True(run.RunUntil(() => result.Count > 0));
				Assert.Equal(new[] { "cancel" }, result);
				// Still 100: a cancelled requirement takes no food.
				Assert.Equal(100, storage.GetItemValue(Food, 1));
			}
		}
	}
}
