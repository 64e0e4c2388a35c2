/*
 * Tracks the current player's marches on the map and cancels them. Initialize builds five march
 * collections (active, enemy, garrisons, reinforcements and clan assaults), injects dependencies
 * into each and initializes them, with enemy marches last. HeroUsed, Available and Total read the
 * player's marches from the march manager's User store and the location manager to count heroes
 * and free march slots. CancelMarch looks up the cancel item for the march type. It then removes
 * the march at once, routes the removal through a buy-and-use action when the item is missing, or
 * removes it with no item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Locations;
using MVC.Initializations;
using Pirates;
using Injection;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.Managers.Actions;


namespace Map
{
    public class MapUserMarchManager : IInitialize
    {
        #region Injections

        [Inject] private PlayerInfo _playerInfo;
        [Inject] private MapLocationManager _mapLocationManager;
        [Inject] private MapMarchManager _mapMarchManager;
        [Inject] private BuffRecordMap _buffRecordMap;
        [Inject] private BuffManager _buffManager;
        [Inject] private IInjector _injector;
        [Inject] private MapServerRequest _mapServerRequest;
        [Inject] private MapUserManager _mapUserManager;
        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private ItemManager _itemManager;
        [Inject] private Managers.ActionManager _actionManager;
        [Inject] private Records.ItemsMap _itemsMap;
        [Inject] private ThingsManager _thingsManager;

        #endregion

        private readonly OneListener _addListener = new OneListener();

        public event Action ADD
        {
            add { _addListener.Add(value); }
            remove { _addListener.Remove(value); }
        }

        private readonly OneListener _removeListener = new OneListener();

        public event Action REMOVE
        {
            add { _removeListener.Add(value); }
            remove { _removeListener.Remove(value); }
        }

        /// <summary>
        /// Forwards subscriptions to the inherited INITIALIZE event, so callers can hook
        /// initialization through this manager.
        /// </summary>
        public event Action INITIALIZE_EVENT
        {
            add { INITIALIZE += value; }
            remove { INITIALIZE -= value; }
        }

        public MapUserActiveMarches Marches { get; private set; }
        public MapUserEnemyMarches EnemyMarches { get; private set; }
        public MapUserGarrisons Garrisons { get; private set; }
        public MapUserReinforcements Reinforcements { get; private set; }
        public MapUserClanAssaults ClanAssaults { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();


            Marches = new MapUserActiveMarches();
            EnemyMarches = new MapUserEnemyMarches();
            Garrisons = new MapUserGarrisons();
            Reinforcements = new MapUserReinforcements();
            ClanAssaults = new MapUserClanAssaults();

            // Dependencies are injected into every collection before any InitializeObject call, so
            // each collection's initialization can already use its injected fields.
            _injector.Inject(Marches);
            _injector.Inject(EnemyMarches);
            _injector.Inject(Garrisons);
            _injector.Inject(Reinforcements);
            _injector.Inject(ClanAssaults);

            Marches.InitializeObject();
            Garrisons.InitializeObject();
            Reinforcements.InitializeObject();
            ClanAssaults.InitializeObject();

            EnemyMarches.InitializeObject();
        }

        /// <summary>
        /// Counts the player's own marches that carry a hero, and returns 0 while the march manager
        /// has no User store.
        /// </summary>
        public int HeroUsed
        {
            get
            {
                int heroCount = 0;
                if (_mapMarchManager.User != null)
                {
                    foreach (var bMarch in _mapMarchManager.User.GetMarches(_playerInfo.UserId))
                    {
                        if (bMarch.IncludeHero)
                        {
                            heroCount++;
                        }
                    }
                }

                return heroCount;
            }
        }

        /// <summary>
        /// Free slots are Total minus the number of marches the player owns in the User store, so a
        /// Total of 5 with 3 owned marches gives 2. The result is 0 while location data is
        /// unavailable.
        /// </summary>
        public int Available
        {
            get
            {
                if (_mapLocationManager.Available)
                {
                    int total = Total;
                    int usedCount = _mapMarchManager.User.GetMarches(_playerInfo.UserId).Count();
                    return total - usedCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Sums the param of every Marquee building's level info and passes that base through the
        /// March buff value. With two Marquees at params 2 and 1, the base is 3 before the buff is
        /// applied. The result is 0 while location data is unavailable.
        /// </summary>
        public int Total
        {
            get
            {
                if (_mapLocationManager.Available)
                {
                    BuffValue buffValue =
                        _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Undefined, BuffType.None);
                    // The pooled list receives the buildings and is pushed back after the sum so
                    // it can be reused.
                    var buildings = ListPool<LocationBuilding>.Pop();
                    int buildingParam = _mapLocationManager.User.Get<LocationBuildingManager>()
                        .GetByType(BuildingType.Marquee, buildings)
                        .Sum(b => b.BuildingLevelInfo.param);
                    ListPool<LocationBuilding>.Push(buildings);

                    return buffValue.CalculateToInt(buildingParam);
                }

                return 0;
            }
        }

        public override void Dispose()
        {
        }


        /// <summary>
        /// Does nothing for an unknown march id. A march in march status may cost a cancel item, a
        /// march in garrison status is removed with no item, and any other status is left alone.
        /// The optional path identifies the calling window for the purchase flow.
        /// </summary>
        public void CancelMarch(int marchId, PathWindow path = null)
        {
            var march = _mapMarchManager.User.Get(marchId);
            if (march != null)
            {
                if (march.IsMarchStatus)
                {
                    // -1 means no cancel item applies; it stays -1 when the items map returns an
                    // empty list for the action type.
                    int requirement = -1;
                    switch (march.Type)
                    {
                        case MarchType.Assault:
                        {
                            var requirements = _itemsMap
                                .GetByActionType(global::Types.ItemActionType.CancelAssaultMarch, ListPool<int>.Pop());
                            MarchCancelEnough(requirements);
                            break;
                        }
                        default:
                        {
                            var requirements = _itemsMap
                                .GetByActionType(global::Types.ItemActionType.CancelMarch, ListPool<int>.Pop());
                            MarchCancelEnough(requirements);
                            break;
                        }
                    }

                    // Takes the first item id, if any, into requirement and returns the pooled
                    // list. The remove lambda below captures requirement, so it reads the value
                    // set here.
                    void MarchCancelEnough(List<int> requirements)
                    {
                        if (requirements.Count > 0)
                        {
                            requirement = requirements[0];
                        }

                        ListPool<int>.Push(requirements);
                    }

                    // Rechecks that the march still exists before spending one cancel item and
                    // sending the removal request, because the lambda can also run deferred
                    // through the action manager.
                    Action remove = () =>
                    {
                        if (_mapMarchManager.User.Get(marchId) != null)
                        {
                            _thingsManager.RemoveItemFromUser(requirement, 1);
                            _mapServerRequest.mapRemoveMarch(_mapUserManager.ServerId, marchId,
                                new ItemLevelCount(requirement, 1));
                        }
                    };

                    if (requirement != -1)
                    {
                        // The stored amount of the cancel item decides the path. With none, the
                        // purchase action is queued together with remove; otherwise remove runs at
                        // once.
                        int has = _itemManager.UserStorage.GetItemValue(requirement, 1);
                        if (has <= 0)
                        {
                            // Passes the calling window and its data to the purchase action. With
                            // no path, WindowId.UNDEFINED is used.
                            int pathId = (int) (path?.Id ?? WindowId.UNDEFINED);
                            var pathData = path?.data;
                            _actionManager.AddAction(remove, () => { },
                                new ActionBuyAndUseItem(requirement, 1, pathId, pathData));
                        }
                        else
                        {
                            remove();
                        }
                    }
                    else
                    {
                        // With no cancel item for this march type, the removal request is sent
                        // without an item.
                        _mapServerRequest.mapRemoveMarch(_mapUserManager.ServerId, marchId);
                    }
                }
                else if (march.IsGarrisonStatus)
                {
                    _mapServerRequest.mapRemoveMarch(_mapUserManager.ServerId, marchId);
                }
            }
        }

        /// <summary>
        /// Sends the new fight mode for the march to the server; no local state changes here.
        /// </summary>
        public void ChangeFightMode(int marchId, MarchFightMode mode)
        {
            _mapServerRequest.changeFightMode(marchId, mode);
        }
    }
}
