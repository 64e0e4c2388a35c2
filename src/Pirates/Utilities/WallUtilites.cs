using Common.Utilities;
using Pirates.Records;
using Locations;
using Injection;
using Locations.Managers;
using System.Collections.Generic;

namespace Pirates.Utilities
{
    /// <summary>
    /// Has all the common logic of walls system
    /// Note: Even though this class is accessible it should be accessed by services through their abstractions only 
    /// </summary>
    public class WallUtilites
    {
        /// <summary>
        /// Static fields shared by every caller of these static methods.
        /// </summary>
        [Inject]
        static LocationModel _locationModel;
        [Inject]
        static DesignData _designData;
        [Inject]
        static Pirates.Records.RequirementRecordMap RequirementRecordMap;
 
        /// <summary>
        /// Gets the walls upgradeprice.
        /// </summary>
        /// <returns>The walls upgradeprice.</returns>
        /// <param name="instant">If set to <c>true</c> instant.</param>
        public static int GetWallsUpgradePrice(bool instant = false)
        {
            int gold = 0;
            // The instant flag does not change the result here.
            LocationBuilding[] walls = WallUtilites.GetWallsToUpgrade();
            Logger.LogError("not implement");
            return gold;
        }

        /// <summary>
        /// Gets the walls upgrade resource.
        /// </summary>
        /// <returns>The walls upgrade resource.</returns>
        public static int GetWallsUpgradeResource()
        {
            Logger.LogError("not implement");
            return -1;
        }

        /// <summary>
        /// Gets the walls to upgrade.
        /// </summary>
        /// <returns>The walls to upgrade.</returns>
        public static LocationBuilding[] GetWallsToUpgrade()
        {
            List<LocationBuilding> walls = new List<LocationBuilding>();
            LocationSelectManager locationSelectManager = _locationModel.Current.Managers.Get<LocationSelectManager>();
            // When the current location has no select manager or collection, an empty array is
            // returned.
            if (locationSelectManager != null && locationSelectManager.Collection != null)
            {
                foreach (LocationBuilding wall in locationSelectManager.Collection)
                {
                    // Walls already at MaxLevel are skipped. For example, level 5 with MaxLevel 5
                    // fails 6 <= 5.
                    if (wall.Level + 1 <= wall.BuildingInfo.MaxLevel)
                    {
                        BuildingLevelRecord buildingLevelRecord = wall.BuildingInfo.GetLevel(wall.Level + 1);
                        // A next level that has no record is skipped too.
                        if (buildingLevelRecord != null)
                        {
                            Logger.LogError("not implement");
                        }
                    }
                }
            }
            return walls.ToArray();
        }
    }
}
