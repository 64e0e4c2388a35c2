/*
 * Tracks clan members' marches standing at the player's base as reinforcements and notifies
 * listeners when they change. Once the march manager reports a User store, it subscribes to that
 * store's add, remove and update events. Adds and removes always raise REINFORCEMENTS_CHANGED.
 * Updates raise REINFORCEMENT_CHANGED with fresh data for a standing reinforcement, and
 * REINFORCEMENTS_CHANGED for any clan march coming to or leaving the base. GetAllReinforcements
 * builds ReinforcementData for each standing clan march at the base coordinates, turning owner,
 * hero and troops into display data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Locations.Logics;
using MVC.Initializations;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Data;
using Pirates.Records;
using UnityEngine;


namespace Map
{
    public sealed class MapUserReinforcements : IInitialize
    {
        private OfflineManager _offlineManager;
        #region Injections

        [Inject] private PlayerInfo _playerInfo;
        [Inject] private MapMarchManager _mapMarchManager;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private MapUserManager _mapUserManager;

        #endregion

        private readonly OneListener _reinforcementsChangedListener = new OneListener();

        public event Action REINFORCEMENTS_CHANGED
        {
            add { _reinforcementsChangedListener.Add(value); }
            remove { _reinforcementsChangedListener.Remove(value); }
        }

        private readonly OneListener<ReinforcementData> _reinforcementChangedListener =
            new OneListener<ReinforcementData>();

        public event Action<ReinforcementData> REINFORCEMENT_CHANGED
        {
            add { _reinforcementChangedListener.Add(value); }
            remove { _reinforcementChangedListener.Remove(value); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Store events can only be hooked once the march manager has a User store, so hooking
            // waits for USER_MAP_UPDATE.
            _mapMarchManager.USER_MAP_UPDATE += MapMarchManagerOnUserMapUpdate;
        }

        private void MapMarchManagerOnUserMapUpdate()
        {
            // User is tested through its bool conversion; with no store yet, nothing is dispatched
            // or subscribed.
            if (_mapMarchManager.User)
            {
                // Listeners are told to refresh before hooking, so they pick up the contents of
                // the store that just arrived.
                DispatchChangeIfAvailableData();

                _mapMarchManager.User.UPDATE += UserOnMarchChange;
                _mapMarchManager.User.ADD += UserOnAdd;
                _mapMarchManager.User.REMOVE += UserOnRemove;
            }
        }

        private void UserOnRemove(int marchId)
        {
            DispatchChangeIfAvailableData();
        }

        private void UserOnAdd(int marchId)
        {
            DispatchChangeIfAvailableData();
        }

        private void UserOnMarchChange(int marchId)
        {
            var march = _mapMarchManager.User.Get(marchId);
            if (IsValidMarch(march))
            {
                // The listener count is checked first so ReinforcementData is not built when no
                // one listens.
                if (_reinforcementChangedListener.Count > 0)
                {
                    _reinforcementChangedListener.Invoke(GetData(march));
                }
            }

            // Uses the wider check, where the march need not be standing and may have the base as
            // origin instead of destination. This way a reinforcement that starts to leave still
            // refreshes the list.
            if (IsReinforcementMarch(march))
            {
                DispatchChangeIfAvailableData();
            }
        }

        private void DispatchChangeIfAvailableData()
        {
            _reinforcementsChangedListener.Invoke();
        }

        public bool HasReinforcement
        {
            get
            {
                if (_mapMarchManager.User)
                {
                    var marches = _mapMarchManager.User.Get(_mapUserManager.Coords);
                    return marches.Any(IsValidMarch);
                }

                return false;
            }
        }

        public bool HasReinforcementMarch(int marchId)
        {
            return IsValidMarch(_mapMarchManager.User.Get(marchId));
        }

        /// <summary>
        /// A reinforcement is another player's standing march whose owner is in the player's clan
        /// and whose destination is the player's base coordinates. The check is false when the
        /// player has no clan or the owner has no clan info.
        /// </summary>
        private bool IsValidMarch(MapMarch march)
        {
            return march != null && !march.IsSelf && march.Status == MarchStatus.Standing && _playerInfo.HasClan &&
                   march.Owner.clanInfo != null && _playerInfo.ClanId == march.Owner.clanInfo.id &&
                   march.To == _mapUserManager.Coords;
        }

        private bool IsReinforcementMarch(MapMarch march)
        {
            return march != null && !march.IsSelf && _playerInfo.HasClan && march.Owner.clanInfo != null &&
                   _playerInfo.ClanId == march.Owner.clanInfo.id &&
                   (march.To == _mapUserManager.Coords || march.From == _mapUserManager.Coords);
        }

        /// <summary>
        /// CreatedTime is back-dated by the time already spent on the march, so unscaled time 100
        /// with 30 passed gives 70. Coordinates hold the sender's origin.
        /// </summary>
        private ReinforcementData GetData(MapMarch march)
        {
            var player = new MapCampaignPlayerData
            {
                Avatar = march.Owner.icon,
                Hero = GetHero(march),
                Name = march.Owner.name,
                Troops = GetTroops(march.Units)
            };

            var data = new ReinforcementData
            {
                Id = march.MarchId,
                Sender = player,
                Coordinates = march.From,
                CreatedTime = TimeManager.unscaledTime - march.PassedTime
            };

            return data;
        }

        /// <summary>
        /// Returns null when the march carries no hero or has no hero info. The icon prefab stays
        /// empty when the hero's unit record is missing.
        /// </summary>
        private MapCampaignHeroData GetHero(MapMarch march)
        {
            if (!march.IncludeHero || march.HeroInfo == null)
            {
                return null;
            }

            var prefab = string.Empty;
            var unit = _unitRecordMap.GetById(march.HeroInfo.unitId);
            if (unit != null)
            {
                prefab = unit.GetLevelInfo(march.HeroInfo.level).prefabQuestIcon;
            }

            return new MapCampaignHeroData(prefab, march.HeroInfo.name, march.HeroInfo.level);
        }

        /// <summary>
        /// Builds one TroopsData per unit entry from its unit record's level info, then sorts the
        /// array with ComparerTrainPosition. A null array yields an empty one.
        /// </summary>
        private TroopsData[] GetTroops(ItemLevelCount[] units)
        {
            if (units != null)
            {
                var troops = new TroopsData[units.Length];
                int index = 0;
                foreach (var unit in units)
                {
                    var record = _unitRecordMap.GetById(unit.id);
                    var level = record.GetLevelInfo(unit.level);
                    troops[index] = new TroopsData(unit.id, level.prefabInfo, level.name, unit.level, unit.count);

                    index++;
                }

                Array.Sort(troops, new ComparerTrainPosition<TroopsData>(_unitRecordMap));

                return troops;
            }

            return new TroopsData[0];
        }

        private List<ReinforcementData> CollectData()
        {
            var reinforcements = new List<ReinforcementData>();
            var marches = _mapMarchManager.User.Get(_mapUserManager.Coords);
            foreach (var march in marches.Where(IsValidMarch))
            {
                reinforcements.Add(GetData(march));
            }

            return reinforcements;
        }

        /// <summary>
        /// When an offline manager is set, its reinforcement list is returned instead of one built
        /// from the live march store.
        /// </summary>
        public List<ReinforcementData> GetAllReinforcements()
        {
            if (_offlineManager != null)
            {
                return _offlineManager.GetAllReinforcements();
            }
            return CollectData();
        }

        public override void Dispose()
        {
        }
    }

    public sealed class ReinforcementData : MapCampaignData
    {
        public bool BaseIsUnderAttack { get; internal set; }
    }
}
