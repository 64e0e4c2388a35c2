/*
 * Window data holding the building whose type is being changed and the id of a building to
 * preselect.
 */
using Locations;
using Utilities;

namespace Pirates.UI.WindowsData
{
    public class ChangeBuildingTypeData : Managers.WindowData
    {
        private LocationBuilding _building;
        private int _selectToBuildingId;

        /// <summary>
        /// Both values are fixed here and only exposed through getters; the preselect id is -1 when
        /// the caller passes none.
        /// </summary>
        public ChangeBuildingTypeData(LocationBuilding building, int selectBuildingId = -1)
        {
            _building = building;
            _selectToBuildingId = selectBuildingId;
        }

        public LocationBuilding Building
        {
            get
            {
                return _building;
            }
        }

        public int SelectToBuildingId
        {
            get
            {
                return _selectToBuildingId;
            }
        }
    }
}
