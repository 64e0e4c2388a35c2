/*
 * Reward definition whose NeedBuildingId works out which building ids the reward depends on, from
 * its type and param2 and, for whole categories, from the injected design data.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

#endregion

namespace Records.Initialization {
    public class RewardRecord {
        public int id;
        public int useType;
        public int type;
        public int time;
        public int param1;
        public int param2;
        public int param3;
        public string description;
        public string prefab;
        /// <summary>
        /// Injected; NeedBuildingId reads it only when param2 is -1 for types 1, 2 and 11.
        /// </summary>
        [Inject] private DesignData _designData;

        /// <summary>
        /// Types 1, 2 and 11 map to resource mines, barracks and markets: param2 of -1 means every
        /// building of that category, otherwise param2 is the single id. Type 8 always returns
        /// param2, and any other type gives an empty array. Example: type 2 with param2 5 returns
        /// [5].
        /// </summary>
        public int[] NeedBuildingId() {
            var result = new List<int>();
            switch (type) {
                case 1:
                    if (param2 == -1) {
                        var buildingRecords = _designData.BuildingRecordMap
                            .GetBuildingRecords(BuildingType.ResourceMine);
                        foreach (var building in buildingRecords)
                            result.Add(building.id);
                    }
                    else {
                        result.Add(param2);
                    }

                    break;
                case 2:
                    if (param2 == -1) {
                        var buildingRecords = _designData.BuildingRecordMap
                            .GetBuildingRecords(BuildingType.Barrack);
                        foreach (var building in buildingRecords)
                            result.Add(building.id);
                    }
                    else {
                        result.Add(param2);
                    }

                    break;
                case 11:
                    if (param2 == -1) {
                        var buildingRecords = _designData.BuildingRecordMap
                            .GetBuildingRecords(BuildingType.Market);
                        foreach (var building in buildingRecords)
                            result.Add(building.id);
                    }
                    else {
                        result.Add(param2);
                    }

                    break;
                case 8:
                    result.Add(param2);
                    break;
            }

            return result.ToArray();
        }
    }
}
