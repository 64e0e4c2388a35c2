/*
 * Tracks which building houses the hero and keeps that building's HeroHouseComponent showing the
 * hero. Hero info comes from Parse, or from local storage when offline at startup. Either way,
 * UpdateData refreshes the components and, when connected, writes the info back to storage. Moving
 * the hero updates HeroInfo.buildingId locally and sends the change to the server, with the town
 * hall as the fallback house. An upgrade of the current house that leaves it at level 1 triggers a
 * refresh, and Dispose raises RESET.
 */
using System.Linq;
using Common.Data;
using Injection;
using Locations.Components;
using Locations.Managers;
using Net;
using Net.Summary;
using Pirates.Managers;
using Pirates.Records;
using UnityEngine;

namespace Locations.Logics
{
    public class LocationHeroLogic : LocationLogic
    {
        [Inject]
        private NetConnection _netConnection;

        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private LocationUpgradeLogic _upgradeLogic;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private StorageDataManager _storageDataManager;

        private HeroManager _heroManager;
        private readonly OneListener _onReset = new OneListener();

        public event System.Action RESET
        {
            add { _onReset.Add(value); }
            remove { _onReset.Remove(value); }
        }

        /// <summary>
        /// Each house that has shown the hero, keyed by building object id; only the entry for the
        /// current BuildingId keeps its unit.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, HeroHouseComponent> _components =
            new System.Collections.Generic.Dictionary<int, HeroHouseComponent>();

        protected override void Initialize()
        {
            // Offline, hero data is read from storage now if initialized, otherwise after the
            // location loads; when connected, nothing is loaded here.
            if (!_netConnection.Connected)
            {
                if (Initialized)
                {
                    GetDataFromLocal();
                }
                else
                {
                    Location.Loaded += OnLocationLoaded;
                }
            }

            _upgradeLogic.CHANGE +=  onUpgrade;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_upgradeLogic != null)
            {
                _upgradeLogic.CHANGE -= onUpgrade;
            }

            _onReset.Invoke();
        }

        public void Parse(HeroInfoSummary data)
        {
            // Data arriving before initialization or as null is dropped, keeping the previous
            // HeroInfo.
            if (!Initialized)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            HeroInfo = data;
            UpdateData();
        }

        public bool IsDefaultHeroHouse(int objectId)
        {
            LocationBuilding building = _buildingManager.Get(objectId);
            if (building != null)
            {
                // True only for a town hall; unknown ids give false.
                return building.BuildingId == Types.BuildingId.TownHall;
            }

            return false;
        }

        public bool BuildingContainHero(int objectId)
        {
            return objectId == BuildingId;
        }

        public void HeroHouseChange(int objectId, bool value)
        {
            LocationBuilding building = _buildingManager.Get(objectId);
            if (building != null)
            {
                // A value of true for another building moves the hero there. A value of false for
                // the current building sends the hero back to the town hall unless that building
                // is the town hall. Neither path refreshes the components.
                if ((objectId != BuildingId) && (value == true))
                {
                    HeroInfo.buildingId = objectId;
                    _serverRequest.heroChangeBuilding(objectId);
                }
                else if ((objectId == BuildingId) && (value == false) && (building.BuildingId != Types.BuildingId.TownHall))
                {
                    PushHeroToDefaultBuilding();
                }
            }
        }

        public HeroInfoSummary HeroInfo { get; private set; }

        /// <summary>
        /// Falls back to object id 1 while no hero info is loaded.
        /// </summary>
        public int BuildingId
        {
            get
            {
                if (HeroInfo != null)
                    return HeroInfo.buildingId;
                else
                    return 1;
            }
        }

        public HeroHouseComponent CurrentComponent
        {
            get
            {
                HeroHouseComponent responseResult;
                // Uses the cached component for the current house, else gets or adds one on the
                // current building.
                _components.TryGetValue(BuildingId, out responseResult);
                if (responseResult == null)
                {
                    responseResult = CurrentLocationBuilding.GetOrAddComponent<HeroHouseComponent>();
                }

                return responseResult;
            }
        }

        public LocationBuilding CurrentLocationBuilding
        {
            get
            {
                LocationBuilding building = _buildingManager.Get(BuildingId);
                if (building == null)
                {
                    MVC.Log.Error("[LocationHeroLogic][House] building == null");
                    return null;
                }

                return building;
            }
        }

        private void UpdateData()
        {
          
            UpdateComponents();
            // Storage is written only while connected; offline refreshes only rebuild the
            // components.
            if (_netConnection.Connected == true)
            {
                SaveLocalData();
            }
        }

        private void UpdateComponents()
        {
            HeroHouseComponent component = CurrentComponent;

            // Caches the component under the current id; afterwards every other cached house drops
            // its unit, so the hero appears in one house only.
            if (!_components.ContainsKey(BuildingId))
            {
                _components.Add(BuildingId, component);
            }
            else
            {
                _components[BuildingId] = component;
            }

            component.UpdateUnit(HeroInfo);
            component.SendHeroToDefend();
            foreach (var comp in _components)
            {
                if (comp.Key != BuildingId)
                {
                    comp.Value.RemoveUnit();
                }
            }
        }

        private void OnLocationLoaded(Location obj)
        {
            Location.Loaded -= OnLocationLoaded;
            GetDataFromLocal();
        }

        private void SaveLocalData()
        {
            _storageDataManager.Set(Constants.StorageDataKeys.HeroesInfo, HeroInfo);
        }

        private void GetDataFromLocal()
        {
            // A fresh HeroInfoSummary is the default when nothing is stored.
            HeroInfo = _storageDataManager.Get(Constants.StorageDataKeys.HeroesInfo, new HeroInfoSummary());
            UpdateData();
        }

        private void onUpgrade(int objectId)
        {
            // Refreshes only when the upgraded building is the hero's own house and it is at level
            // 1.
            if (CurrentLocationBuilding.ObjectId == objectId && CurrentLocationBuilding.Level == 1)
            {
                UpdateData();
            }
        }

        private void PushHeroToDefaultBuilding()
        {
            Location location = _locationModel.Current;
            if (location != null)
            {
                // Only when the current location reports IsSelf.
                if (location.IsSelf == true)
                {
                    LocationBuildingManager buildingManager = location.Managers.Get<LocationBuildingManager>();
                    // The list comes from a pool and is pushed back below; the first town hall
                    // found becomes the hero's house.
                    var buildingList = buildingManager.GetByBuildingId(Types.BuildingId.TownHall, ListPool<LocationBuilding>.Pop());
                    LocationBuilding building = buildingList.FirstOrDefault();
                    if (building != null)
                    {
                        HeroInfo.buildingId = building.ObjectId;
                        _serverRequest.heroChangeBuilding(BuildingId);
                    }
                    ListPool.Push(buildingList);
                }
            }
        }
    }
}
