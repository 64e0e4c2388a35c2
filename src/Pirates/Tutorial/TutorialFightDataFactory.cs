/*
 * Builds the fight records that the tutorial battles are played from. CreateFightInfo gives an
 * attack by the player on a fixed enemy base. CreateDefenceFightInfo gives a defence in which a
 * scripted enemy lands three squads on the player's own location. Player data comes from the
 * injected PlayerInfo and LocationModel, enemy buildings come from a JSON resource parsed once and
 * cached, and every unit record is built by CreateUnit. TutorialManager creates this factory and
 * injects its fields in Config, so the Create methods must not run before that.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Battle;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using UnityEngine;
using Pirates.Types;

namespace Pirates.Tutorial
{
	public class TutorialFightDataFactory
	{
		public static readonly Vector3 kTakeFocusBattleHeightPosition = new Vector3(-13, 120, -30);

		[Inject]
		private LocationModel _locationModel = null;

		[Inject]
		private PlayerInfo _playerInfo = null;

		[Inject]
		private LocalizationManager _localizationManager = null;

		public const int kAvailableRemainingLandendUnitsCount = 4000;

		public const int kEnemyId = 1;

		private const string kEnemyLocationPath = "JSON/enemyLocationBuildings";

		private const string kLocationName = "location_self_view";

		/// <summary>
		/// Shared counter for both Create...FightInfo methods. Each call takes the current value
		/// and then increments it, so ids run 0, 1, 2 per factory instance whichever kind of fight
		/// is built.
		/// </summary>
		private int _fightId = 0;

		/// <summary>
		/// Single drop point for all three scripted enemy landings. The raw coordinates are scaled
		/// by 8f through Point's multiplication, the same way as the player's landing points.
		/// </summary>
		private static readonly Point kEnemyLandingLocation = new Point(20, 38) * 8f;

		/// <summary>
		/// Filled lazily by CreateDefenderBuildings and then reused, so the JSON asset is parsed at
		/// most once per factory.
		/// </summary>
		private BuildingSummary[] _enemyBuildings;

		public FightInfoRecord CreateDefenceFightInfo()
		{
			FightInfoRecord record = new FightInfoRecord();
			record.id = _fightId++;
			record.type = TFightType.ftTutorialDefense;
			record.attacker = CreateEnemyAttackerRecord();
			record.defender = CreateMyDefendRecord();
			// Three landings with order 0, 1 and 2 bring enemy unit ids 1, 2 and 3, two of each.
			// These match the three unit kinds in CreateEnemyAttackerUnits.
			record.actions = new FightActionRecord[]
			{
				CreateEnemyFightAction( 0, 1, 2, kEnemyLandingLocation ),
				CreateEnemyFightAction( 1, 2, 2, kEnemyLandingLocation ),
				CreateEnemyFightAction( 2, 3, 2, kEnemyLandingLocation )
			};
			record.playType = FightPlayType.RealTime;
			return record;
		}

		/// <summary>
		/// Builds a new array on every call, so a caller may change it. All four points share x 45
		/// and differ only in y before scaling.
		/// </summary>
		public Point[] CreateMyUnitLandingLocations()
		{
			Point[] locations =
			{
				new Point(45, 26) * 8f,
				new Point(45, 31) * 8f,
				new Point(45, 22) * 8f,
				new Point(45, 35) * 8f
			};
			return locations;
		}

		/// <summary>
		/// Every scripted landing is level 1, step 5 and actionsKey 0, and is owned by kEnemyId.
		/// Only the order, unit id, count and point vary.
		/// </summary>
		private FightActionRecord CreateEnemyFightAction( int orderId, int unitId, int count, Point point )
		{
			return new FightActionRecord
			{
				actionsKey = 0,
				coords = point,
				type = TUserActionType.uatUnitLanding,
				id = unitId,
				level = 1,
				count = count,
				step = 5,
				order = orderId,
				owner = kEnemyId,
				ignore = false
			};
		}

		public FightInfoRecord CreateFightInfo()
		{
			FightInfoRecord record = new FightInfoRecord();
			record.id = _fightId++;
			record.type = TFightType.ftTutorial;
			record.attacker = CreateMyAttackRecord();
			record.defender = CreateEnemyDefenderRecord();
			// An attack tutorial has no scripted actions, so all landings come from the player.
			record.actions = new FightActionRecord[0];
			record.playType = FightPlayType.RealTime;
			return record;
		}

		private FightAttackerRecord CreateMyAttackRecord()
		{
			return new FightAttackerRecord
			{
				buffs = new FightBuffsRecord[0],
				heroes = new FightHeroRecord[0],
				marches = new FightMarchRecord[0],
				spells = new FightItemRecord[0],
				player = CreateMyPlayerInfo(),
				units = CreateMyAttackUnits()
			};
		}

		/// <summary>
		/// Five player units. The first passes objectId 0, so CreateUnit marks it
		/// ItemBelongsToPlayer. The other four pass -1, and since only 0 selects the player branch
		/// they are marked ItemBelongsToDefender.
		/// </summary>
		public FightItemRecord[] CreateMyAttackUnits()
		{
			FightItemRecord[] result =
			{
				CreateUnit( 1, 0, _playerInfo.UserId, 100, 0 ),
				CreateUnit( 3, 1, _playerInfo.UserId, 1000, -1 ),
				CreateUnit( 5, 2, _playerInfo.UserId, 1000, -1 ),
				CreateUnit( 2, 3, _playerInfo.UserId, 1000, -1 ),
				CreateUnit( 2, 4, _playerInfo.UserId, 1000, -1 ),
			};
			return result;
		}

		private FightItemRecord[] CreateMyDefenderUnits()
		{
			// Without a user location there is no building manager to query, so the defence gets
			// an empty unit array.
			if( null == _locationModel.User )
				return new FightItemRecord[0];

			var buildingsManager = _locationModel.User.Managers.Get<LocationBuildingManager>();
			// Only defence buildings whose defBuildingType is the cannon type count. Each one
			// yields a unit with id 1 and count 20, tied to its building through ObjectId.
			IEnumerable<LocationBuilding> towersInfos = buildingsManager.GetByType(BuildingType.Defence).Where( temp => temp.BuildingInfo.defBuildingType == (int)TDefBuildingType.fbtCannon );
			var result = new List<FightItemRecord>();
			foreach( var info in towersInfos )
				result.Add( CreateUnit( 1, 0, _playerInfo.UserId, 20, info.ObjectId ) );
			return result.ToArray();
		}

		private FightItemRecord[] CreateEnemyDefenderUnits()
		{
			FightItemRecord[] result =
			{
				CreateUnit( 2, 0, kEnemyId, 300, 19 ),
				CreateUnit( 5, 0, kEnemyId, 300, 55 ),
				CreateUnit( 3, 0, kEnemyId, 300, 98 ),
				CreateUnit( 8, 0, kEnemyId, 300, 14 ),
			};
			return result;
		}

		private FightItemRecord[] CreateEnemyAttackerUnits()
		{
			FightItemRecord[] result =
			{
				CreateUnit( 1, 0, kEnemyId, 2, 0 ),
				CreateUnit( 2, 0, kEnemyId, 2, 0 ),
				CreateUnit( 3, 0, kEnemyId, 2, 0 ),
			};
			return result;
		}

		/// <summary>
		/// Level is fixed at 4 for every unit. belongsTo depends only on objectId: 0 gives
		/// ItemBelongsToPlayer, and any other value (19, -1) gives ItemBelongsToDefender.
		/// </summary>
		private FightItemRecord CreateUnit( int id, int position, int ownerId, int count, int objectId)
		{
			return new FightItemRecord
			{
				id = id,
				objectId = objectId,
				ownerId = ownerId,
				position = position,
				level = 4,
				belongsTo = 0 == objectId ? TItemBelongsToType.ItemBelongsToPlayer : TItemBelongsToType.ItemBelongsToDefender,
				count =  count
			};
		}

		private DetailedPlayerInfo CreateMyPlayerInfo()
		{
			return new DetailedPlayerInfo
			{
				id = _playerInfo.UserId,
				clanInfo = null,
				icon = _playerInfo.UserAvatar,
				name = _playerInfo.UserName,
				level = _playerInfo.Level,
				sectorInfo = new UserSectorSummary()
			};
		}

		/// <summary>
		/// Enemy base for the attack tutorial. It combines buildings from the cached JSON, the four
		/// garrison units, a 48 by 48 template with offset 3 on the kLocationName prefab, and an
		/// enemy player with rating 12835.
		/// </summary>
		private FightDefenderRecord CreateEnemyDefenderRecord()
		{
			FightDefenderRecord record = new FightDefenderRecord();
			record.buffs = new FightBuffsRecord[0];
			record.buildings = CreateDefenderBuildings();
			record.heroes = new FightHeroRecord[0];
			record.marches = new FightMarchRecord[0];
			record.template = new FightLocationTemplateRecord();
			record.template.prefab = kLocationName;
			record.template.offset = 3;
			record.template.width = record.template.height = 48;
			record.units = CreateEnemyDefenderUnits();
			record.player = CreateEnemyPlayerInfo(12835);
			return record;
		}

		private FightAttackerRecord CreateEnemyAttackerRecord()
		{
			return new FightAttackerRecord
			{
				buffs = new FightBuffsRecord[0],
				heroes = new FightHeroRecord[0],
				marches = new FightMarchRecord[0],
				spells = new FightItemRecord[0],
				player = CreateEnemyPlayerInfo(8745),
				units = CreateEnemyAttackerUnits()
			};
		}

		/// <summary>
		/// The enemy identity is kEnemyId with a localized name, but it reuses the player's avatar
		/// and level. Only the rating differs between the two callers.
		/// </summary>
		private DetailedPlayerInfo CreateEnemyPlayerInfo(int rating)
		{
			return new DetailedPlayerInfo
			{
				id = kEnemyId,
				clanInfo = null,
				icon = _playerInfo.UserAvatar,
				name = _localizationManager.Get("tutorialEnemy"),
				level = _playerInfo.Level,
				sectorInfo = new UserSectorSummary( ),
				rating = rating
			};
		}

		/// <summary>
		/// Counterpart of CreateEnemyDefenderRecord for the defence tutorial, with the same
		/// template values. It is built from the player's live location instead of the JSON asset.
		/// </summary>
		private FightDefenderRecord CreateMyDefendRecord()
		{
			FightDefenderRecord record = new FightDefenderRecord();
			record.buffs = new FightBuffsRecord[0];
			record.buildings = CreateMyDefenderBuildings();
			record.heroes = new FightHeroRecord[0];
			record.marches = new FightMarchRecord[0];
			record.template = new FightLocationTemplateRecord();
			record.template.prefab = kLocationName;
			record.template.offset = 3;
			record.template.width = record.template.height = 48;
			record.units = CreateMyDefenderUnits();
			record.player = CreateMyPlayerInfo();
			return record;
		}

		/// <summary>
		/// Copies the current state of every building in the user's location. Health is truncated
		/// by the int cast, so 37.9 becomes 37. Returns an empty array when there is no user
		/// location.
		/// </summary>
		private FightBuildingRecord[] CreateMyDefenderBuildings()
		{
			if( null == _locationModel.User )
				return new FightBuildingRecord[0];
			var list = new List<FightBuildingRecord>();
			var buildingManager = _locationModel.User.Managers.Get<LocationBuildingManager>();
			foreach( var building in buildingManager )
			{
				FightBuildingRecord record = new FightBuildingRecord();
				record.coords = building.Position;
				record.hp = (int)building.Health.Current;
				record.level = building.Level;
				record.objectId = building.ObjectId;
				record.id = building.BuildingId;
				record.shots = building.RemainingShots;
				list.Add( record );
			}
			return list.ToArray();
		}

		private FightBuildingRecord[] CreateDefenderBuildings()
		{
			// The first call reads the TextAsset, deserializes it with JsonFx and coerces the
			// result to BuildingSummary[]. Later calls go straight to conversion.
			if( null == _enemyBuildings )
			{
				var json = JsonFx.JsonReader.Deserialize( Resources.Load<TextAsset>( kEnemyLocationPath ).text );
				_enemyBuildings = JsonFx.JsonReader.CoerceType<BuildingSummary[]>(json);
			}
			// Each call converts the cached summaries into newly created FightBuildingRecord
			// objects.
			var res = new FightBuildingRecord[_enemyBuildings.Length];
			int i = 0;
			foreach( var building in _enemyBuildings )
				res[ i++ ] = ConvertBuilding(building);
			return res;
		}

		private FightBuildingRecord ConvertBuilding(BuildingSummary building)
		{
			return new FightBuildingRecord
			{
				coords = building.coords,
				hp = building.remainingHp,
				level = building.level,
				objectId = building.objectId,
				id = building.id,
				shots = building.remainingShots
			};
		}
	}
}
