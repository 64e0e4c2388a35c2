/*
 * Builds hard-coded tutorial data for the map, location and training systems: scripted marches
 * between the player's base and a fake enemy base, the fake enemy user, unit packs and garrison
 * contents. The marches and the enemy all use one enemy position, EnemyCoords, which is derived
 * from the current map user's coordinates, so they match as long as that user stays put.
 * Dependencies arrive through [Inject] fields, so any method that reads them needs the factory to
 * be injected first. The enemy avatar is picked once and reused on later calls.
 */
using System;
using System.Linq;
using Common;
using Common.Data;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Map;
using Net;
using Net.Summary;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI.Tutorial;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Pirates.Tutorial
{
    public sealed class TutorialDataFactory
    {
        public static readonly Vector3 kEnemyBaseCameraPoint = new Vector3(-14.43f, 120f, -138.7f);
        public static readonly Vector3 kMyBaseCameraPoint = new Vector3(9.73f, 104f, -130.7f);

        /// <summary>
        /// Length of every scripted march: outgoing marches start with it as remainingTime, and
        /// finished return trips carry it as passedTime.
        /// </summary>
        public const int kMarchTime = 3;

        /// <summary>
        /// Offset from the user's map coordinates to the enemy base; EnemyCoords applies it and
        /// then clamps the result.
        /// </summary>
        private const int kXOffset = 3;
        private const int kYOffset = -2;

        [Inject]
        private MapManager _mapManager;
        [Inject]
        private MapUserManager _mapUserManager;
        [Inject]
        private MapUserManager _userManager;
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private PlayerInfo _playerInfo;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private LocalizationManager _localizationManager;
        /// <summary>
        /// Cached enemy icon, so repeated CreateEnemyUser calls show the same random avatar.
        /// </summary>
        private string _enemyAvatar;

        public TutorialDataFactory()
        {
        }

        /// <summary>
        /// Incoming enemy attack on the user's base, marchId 1. It is fresh (passedTime 0,
        /// remainingTime kMarchTime), has an empty owner object and carries an empty units array.
        /// </summary>
        public MapMarchFullInfo CreateFullMarchFromEnemy()
        {
            MapMarchFullInfo result = new MapMarchFullInfo();
            result.serverId = _mapManager.UserServerId;
            result.marchId = 1;
            result.owner = new MapUser();
            result.includeHero = true;
            result.status = MarchStatus.Hike;
            result.type = MarchType.Fight;
            result.from = EnemyCoords;
            result.to = _mapManager.UserCoords;
            result.passedTime = 0;
            result.remainingTime = kMarchTime;
            result.objectInfo = new MapMarchObjectInfo();
            result.objectInfo.type = MapMarchObjectType.User;
            result.objectInfo.name = string.Empty;
            result.units = new ItemLevelCount[0];
            return result;
        }

        public ItemLevelCount GetAvailableFakeUnit()
        {
            return new ItemLevelCount(1, 4, 100);
        }

        /// <summary>
        /// Same numbers that CreatedUnitsPack wraps and that GarrisonComponent adds as its single
        /// entry.
        /// </summary>
        public ItemLevelCount GetAvailableUnit()
        {
            return new ItemLevelCount(1, 1, 5);
        }

        public ItemLevelCount[] CreatedUnitsPack()
        {
            return new ItemLevelCount[]
            {
                GetAvailableUnit()
            };
        }

        /// <summary>
        /// Returns one entry for each bunker-type defence building in the user's location, every
        /// one with unit id 3, level 4 and count 1000. Returns an empty array when no user location
        /// is loaded or it has no bunkers.
        /// </summary>
        public UnitGarrisonSummary[] GetGarrisonUnits()
        {
            if (null == _locationModel.User)
                return new UnitGarrisonSummary[0];

            LocationBuildingManager buildingManager = _locationModel.User.Managers.Get<LocationBuildingManager>();
            // Keeps only defence buildings whose defBuildingType equals the bunker value of
            // TDefBuildingType.
            var collection = buildingManager.GetByType(BuildingType.Defence).Where(temp => temp.BuildingInfo.defBuildingType == (int)Locations.Battle.TDefBuildingType.fbtBunker);

            var list = new System.Collections.Generic.List<UnitGarrisonSummary>();
            foreach (LocationBuilding locationBuilding in collection)
            {
                list.Add(
                new UnitGarrisonSummary()
                    {
                        level = 4,
                        count = 1000,
                        orderId = 0,
                        buildingId = locationBuilding.BuildingId,
                        unitId = 3,
                    });
            }
            return list.ToArray();
        }

        /// <summary>
        /// The player's own attack on the enemy, marchId 2, owned by the map user. Returns null
        /// when no map user is loaded. With isGoToTarget false the march becomes a return trip that
        /// has already fully elapsed: status GoBack, passedTime 3, remainingTime 0.
        /// </summary>
        public MapMarchFullInfo CreateFullMarchOnEnemy(bool isGoToTarget)
        {
            if (null == _mapUserManager.User)
                return null;

            MapMarchFullInfo result = new MapMarchFullInfo();
            result.serverId = _mapManager.UserServerId;
            result.marchId = 2;
            result.owner = _mapUserManager.User;
            result.includeHero = true;
            result.status = MarchStatus.Hike;
            result.type = MarchType.Fight;
            result.to = EnemyCoords;
            result.from = _mapManager.UserCoords;
            result.passedTime = 0;
            result.remainingTime = kMarchTime;
            result.objectInfo = new MapMarchObjectInfo();
            result.objectInfo.type = MapMarchObjectType.User;
            result.objectInfo.name = string.Empty;
            if (!isGoToTarget)
            {
                result.status = MarchStatus.GoBack;
                result.passedTime = kMarchTime;
                result.remainingTime = 0;
            }
            return result;
        }

        public Point CreateLandedPoint()
        {
            return new Point(46, 31);
        }

        /// <summary>
        /// Lighter MapMarchInfo version of CreateFullMarchFromEnemy with the same marchId 1 and
        /// route; ownerId 1 matches the id that CreateEnemyUser gives the enemy.
        /// </summary>
        public MapMarchInfo CreateMarchFromEnemy()
        {
            MapMarchInfo result = new MapMarchInfo();
            result.serverId = _mapManager.UserServerId;
            result.marchId = 1;
            result.includeHero = true;
            result.type = MarchType.Fight;
            result.from = EnemyCoords;
            result.to = _mapManager.UserCoords;
            result.passedTime = 0;
            result.remainingTime = kMarchTime;
            result.ownerId = 1;
            return result;
        }

        /// <summary>
        /// MapMarchInfo version of CreateFullMarchOnEnemy, owned by the player's UserId. It does
        /// not check for a map user, and with isGoToTarget false it changes only the times.
        /// </summary>
        public MapMarchInfo CreateMarchOnEnemy(bool isGoToTarget)
        {
            MapMarchInfo result = new MapMarchInfo();
            result.serverId = _mapManager.UserServerId;
            result.marchId = 2;
            result.includeHero = true;
            result.type = MarchType.Fight;
            result.from = _mapManager.UserCoords;
            result.to = EnemyCoords;
            result.passedTime = 0;
            result.remainingTime = kMarchTime;
            result.ownerId = _playerInfo.UserId;
            if (!isGoToTarget)
            {
                result.passedTime = kMarchTime;
                result.remainingTime = 0;
            }
            return result;
        }

        /// <summary>
        /// Fake enemy with id 1, placed at EnemyCoords; its names come from localization keys.
        /// serverId is copied only when a map user exists.
        /// </summary>
        public MapUser CreateEnemyUser()
        {
            // The first call draws a random icon from the profile's list, and later calls reuse
            // it.
            _enemyAvatar = string.IsNullOrEmpty(_enemyAvatar) ? _playerProfile.UserIcons.GetRandom() : _enemyAvatar;
            MapUser result = new MapUser();
            result.id = 1;
            result.baseInTheFire = int.MaxValue;
            result.baseName = _localizationManager.Get("tutorialEnemyBase");
            result.skinId = 0;
            result.clanInfo = null;
            result.commandCenterLevel = 1;
            result.name = _localizationManager.Get("tutorialEnemy");
            result.icon = _enemyAvatar;
            result.shieldFinish = 0;
            result.coords = EnemyCoords;
            result.rating = 12835;
            if (User != null)
            {
                result.serverId = User.serverId;
            }
            return result;
        }

        public Point UserCoords
        {
            // Falls back to a default Point when no map user is loaded, so EnemyCoords still has
            // input.
            get{ return User != null ? User.coords : new Point(); }
        }

        public Point EnemyCoords
        {
            get
            {
                // The offset is clamped to 0..699 for x and 0..1399 for y. Example: a user at (10,
                // 10) gives (13, 8), and a user at (698, 1) gives (701, -1), which is clamped to
                // (699, 0).
                Point result = new Point(Math.Max(UserCoords.x + kXOffset, 0), Math.Max(UserCoords.y + kYOffset, 0));
                result.x = Math.Min(result.x, 699);
                result.y = Math.Min(result.y, 1399);
                return result;
            }
        }

        /// <summary>
        /// Reads _userManager; CreateFullMarchOnEnemy checks _mapUserManager instead.
        /// </summary>
        private MapUser User
        {
            get
            {
                return _userManager.User;
            }
        }

        public GarrisonComponent GarrisonComponent
        {
            get
            {
                // A new garrison is built on every read, so each caller gets its own instance.
                var garrisonComponent = new GarrisonComponent(0);
                garrisonComponent.AddUnit(new GarrisonItemLevelCount(1, 1, 5), 0);
                return garrisonComponent;
            }
        }
    }
}
