/*
 * Opening data for the units window, built either from a list of unit entries or from one unit id
 * and level. The other constructor's fields keep their defaults, so UnitsList is null, or id and
 * level are 0.
 */
using Common.Data;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.WindowsData
{
    public class CreateUnitsWindowData : WindowData
    {
        private int _unitId;

        private int _unitLevel;

        private ItemLevelCount[] _unitsList;

        /// <summary>
        /// Keeps the caller's array reference, so later changes to its elements show through
        /// UnitsList.
        /// </summary>
        public CreateUnitsWindowData(ItemLevelCount[] unitsList)
        {
            _unitsList = unitsList;
        }

        public CreateUnitsWindowData(int unitId, int unitLevel)
        {
            _unitId = unitId;
            _unitLevel = unitLevel;
        }

        public ItemLevelCount[] UnitsList
        {
            get { return _unitsList; }
        }

        public int UnitId
        {
            get { return _unitId; }
        }

        public int UnitLevel
        {
            get { return _unitLevel; }
        }
    }
}
