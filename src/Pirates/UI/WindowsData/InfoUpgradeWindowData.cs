/*
 * Carries the arguments for opening the info/upgrade window. Each constructor selects a mode: a
 * single building, a set of buildings whose first entry becomes the current one, or an upgrade
 * chain with a required level. Fields a constructor does not set keep their defaults of null,
 * false or 0.
 */
using System.Linq;
using Locations;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class InfoUpgradeWindowData : WindowData
    {
        private LocationBuilding[] _locationBuildings;
        private LocationBuilding _locationBuilding;
        private int _activeTab;
        private bool _closeAsBack;
        private bool _upgradeChain;
        private int _needLevelToBack;
        
        public InfoUpgradeWindowData(LocationBuilding building, bool closeAsBack = false)
        {
            _locationBuilding = building;
            _closeAsBack = closeAsBack;
        }
        
        /// <summary>
        /// First() throws on an empty array, and the array is kept as passed.
        /// </summary>
        public InfoUpgradeWindowData(LocationBuilding[] buildings, bool closeAsBack = false)
        {
            _locationBuilding = buildings.First();
            _locationBuildings = buildings;
            _closeAsBack = closeAsBack;
        }
        
        /// <summary>
        /// In chain mode CloseAsBack stays false and CurrentBuildings stays null.
        /// </summary>
        public InfoUpgradeWindowData(LocationBuilding building, int needLevelToBack)
        {
            _locationBuilding = building;
            _upgradeChain = true;
            _needLevelToBack = needLevelToBack;
        }

        public LocationBuilding[] CurrentBuildings { get { return _locationBuildings; } }
        public LocationBuilding CurrentBuilding { get { return _locationBuilding; } }
        public int NeedLevelToBack { get { return _needLevelToBack; } }
        public bool UpgradeChain { get { return _upgradeChain; } }
        public bool CloseAsBack { get { return _closeAsBack; } }
    }
}
