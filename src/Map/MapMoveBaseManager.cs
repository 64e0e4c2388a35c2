/*
 * Builds the checklist shown before the player's base is moved. There are four conditions, each
 * true only when the user has no marches, no clan storm, no garrison or no reinforcement, in that
 * order.
 */
using Pirates.UI;
namespace Map
{
	public class MapMoveBaseManager
	{
		[Injection.Inject]
		private MapUserMarchManager _marchManager;

		public MapMoveBaseManager()
		{

		}

		public MapMoveCondition[] AvailableMove(Point cell)
		{
			// Each Condition is read from the injected march manager when the array is built, so
			// the result reflects that moment only and is not updated later.
			var conditions = new MapMoveCondition[]
				{
					new MapMoveCondition
					{
						Type = MapMoveConditionType.NoMarch,
						Description = UIText.MAP_BASE_MOVE_CONDITIONS_1,
						Condition = !_marchManager.Marches.HasMarches
					},
					new MapMoveCondition
					{
						Type = MapMoveConditionType.NoStorm,
						Description = UIText.MAP_BASE_MOVE_CONDITIONS_2,
						Condition = !_marchManager.ClanAssaults.HasStorm
					},
					new MapMoveCondition
					{
						Type = MapMoveConditionType.NoGarrison,
						Description = UIText.MAP_BASE_MOVE_CONDITIONS_3,
						Condition = !_marchManager.Garrisons.HasGarrison
					},
					new MapMoveCondition
					{
						Type = MapMoveConditionType.NoSupport,
						Description = UIText.MAP_BASE_MOVE_CONDITIONS_4,
						Condition = !_marchManager.Reinforcements.HasReinforcement
					}
				};

			return conditions;
		}
	}
}
