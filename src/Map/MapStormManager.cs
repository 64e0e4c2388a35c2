/*
 * Builds the checklist for storming an enemy base at the given coordinates. The user needs at
 * least one Mainmast building and must be in a clan. The enemy must have command center level 15
 * or more or belong to a clan. All three are evaluated when the array is built, reading the user
 * location and the grid cell at enemyCoords.
 */
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates;
using Pirates.Types;
using Pirates.UI;

namespace Map
{
	public class MapStormManager
	{
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject] 
		private PlayerInfo _playerInfo;

		[Injection.Inject]
		private MapGridManager _mapGridManager;

		public MapStormManager()
		{

		}

		public MapStormCondition[] AvailableStorm(Point enemyCoords)
		{
			var conditions = new MapStormCondition[]
				{
					new MapStormCondition
					{
						Condition = _locationModel.User.Get<LocationBuildingManager>().GetByType(BuildingType.Mainmast).Count > 0,
						Description = UIText.STORM_CONDITIONS_1,
						Type = MapStormConditionType.UserNeedBuilding
					},
					new MapStormCondition
					{
						Condition = _playerInfo.HasClan,
						Description = UIText.STORM_CONDITIONS_2,
						Type = MapStormConditionType.UserMustHaveClan
					},
					new MapStormCondition
					{
						Condition = _mapGridManager.Current.Get(enemyCoords).GetData<MapUser>().commandCenterLevel >= 15 ||
									_mapGridManager.Current.Get(enemyCoords).GetData<MapUser>().clanInfo != null,
						Description = UIText.STORM_CONDITIONS_3,
						Type = MapStormConditionType.EnemyLevelOrClan
					}
			};
			return conditions;
		}
	}
}
