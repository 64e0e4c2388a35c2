/*
 * Warms up battle views from the location's prefab loads. Helper methods tally how many copies of
 * each prefab name the units and buildings need. Each time the location loader reports a loaded
 * asset whose name is in the tally, that many copies are instantiated and then passed straight to
 * the view factory's Dispose. The tally in _dictionary has to be filled before the matching
 * ASSET_LOADED event arrives for any copies to be made.
 */
using System.Collections;
using System.Collections.Generic;
using Locations.Managers;
using Locations.PathSearchers;
using MVC;
using MVC.Unity;
using Pirates;
using Pirates.Records;
using UnityEngine;

namespace Locations.Battle
{
    public class LocationBattleUnitsViewPreloader
    {
        [Injection.Inject] private UnitRecordMap _unitRecordMap;
        [Injection.Inject] private BuildingRecordMap _buildingRecordMap;

        [Injection.Inject] private Location _location;

        [Injection.Inject] private LocationUnitManager _unitManager;

        [Injection.Inject] private LocationViewFactory _viewFactory;

        public void Load(FightInfoRecord data)
        {
            // Clearing first keeps counts from an earlier battle from adding to this one.
            _dictionary.Clear();

            var temp = new List<string>();

            _location.LoaderInfo.LoadPrefabs(temp);
            _location.LoaderInfo.ASSET_LOADED += LocationViewLoaded;
        }

        private void LocationViewLoaded(PrefabResult asset)
        {
            int count;
            // Assets whose name was never tallied are ignored. With a count of 3 and a good asset,
            // three instances are made and then disposed together.
            if (_dictionary.TryGetValue(asset.Name, out count))
            {
                _tempList.Clear();
                for (var i = 0; i < count; i++)
                {
                    if (!asset.IsError)
                    {
                        _tempList.Add(asset.Instantiate());
                    }
                }

                for (var i = 0; i < _tempList.Count; i++)
                {
                    // If the asset failed, _tempList is shorter than count, so only its own
                    // entries are disposed.
                    if (_tempList[i] != null)
                    {
                        _viewFactory.Dispose(_tempList[i]);
                    }
                }

                _tempList.Clear();
            }
        }

        /// <summary>
        /// Maps a prefab name to the number of copies needed. Names must match PrefabResult.Name
        /// exactly for LocationViewLoaded to find them.
        /// </summary>
        private readonly Dictionary<string, int> _dictionary = new Dictionary<string, int>();

        private readonly List<GameObject> _tempList = new List<GameObject>();

        /// <summary>
        /// Appends one name per entry, even when names repeat, and sums the unit counts per name.
        /// Entries of 3 and 2 units sharing a prefab leave the name twice in the list and 5 in the
        /// tally.
        /// </summary>
        private void AddUnitPrefabNames(List<string> list, IEnumerable<Common.Data.ItemLevelCount> units)
        {
            foreach (var unit in units)
            {
                var name = _unitRecordMap.GetById(unit.id).GetLevelInfo(unit.level).prefab;
                list.Add(name);

                int count;
                if (!_dictionary.TryGetValue(name, out count))
                {
                    _dictionary.Add(name, unit.count);
                }
                else
                {
                    _dictionary[name] = count + unit.count;
                }
            }
        }

        /// <summary>
        /// Each building adds one copy, so two buildings on the same level prefab give a tally of
        /// 2.
        /// </summary>
        private void AddBuildingPrefabName(List<string> list, IPathSearcherBuilding[] buildings)
        {
            foreach (var building in buildings)
            {
                var name = _buildingRecordMap.GetBuildingRecord(building.BuildingId).GetLevel(building.Level).prefab;
                list.Add(name);

                int count;
                if (!_dictionary.TryGetValue(name, out count))
                {
                    _dictionary.Add(name, 1);
                }
                else
                {
                    _dictionary[name] = count + 1;
                }
            }
        }
    }
}
