/*
 * Looks up building levels by type, using the first building of that type and returning 0 when
 * there is none.
 */
using Injection;
using Pirates.Types;
using UnityEngine;

namespace Locations.Managers {
    public class LocationHelperManager : LocationManager {

        [Inject]
        private LocationBuildingManager _locationBuildingManager;

        public int TownHallLevel {
            get { return GetLevelByBuildingType(BuildingType.Bastion); }
        }

        public int ClanCastleLevel {
            get { return GetLevelByBuildingType(BuildingType.PirateGuild); }
        }

        public int GetLevelByBuildingType(BuildingType type) {
            var build = _locationBuildingManager.GetByType(type);
            // Only element 0 is read, so if several buildings share the type, the others' levels
            // are ignored.
            return build.Count > 0 ? build[0].Level : 0;
        }

    }
}
