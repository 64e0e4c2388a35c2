/*
 * Window data that tells the unit info window which unit, level and count to show, and where the
 * units are. The two constructors without object and slot ids mark the location-pool path; the two
 * with them mark a garrison slot. Fields are only set in the constructors and are exposed
 * read-only.
 */
namespace Pirates.UI.WindowsData
{
    public class InfoUnitWindowData : Managers.WindowData
    {
        private int _id;
        private int _level;
        private int _count;
        private int _objectId;
        private int _slotId;
        private bool _fromSelfLocation;
        private InfoWindowDataPath _dataType;
        
        public InfoUnitWindowData(int unitId, int unitLevel, bool fromSelfLOcation)
        {
            _id = unitId;
            _level = unitLevel;
            // The count stays 0 here. The window only shows Count for units outside the player's
            // location, and in that case it shows 0.
            _count = 0;
            _fromSelfLocation = fromSelfLOcation;
            // Object and slot ids stay 0 on this path; the window only reads them for
            // FROM_GARRISON.
            _dataType = InfoWindowDataPath.FROM_LOCATION;
        }

        public InfoUnitWindowData(Common.Data.ItemLevelCount item, bool fromSelfLOcation)
        {
            _id = item.id;
            _level = item.level;
            _count = item.count;
            _fromSelfLocation = fromSelfLOcation;
            _dataType = InfoWindowDataPath.FROM_LOCATION;
        }

        /// <summary>
        /// On the garrison path, the window reads the live slot count through ObjectId and SlotId.
        /// The item's count is only shown when the units are not from the player's own location.
        /// </summary>
        public InfoUnitWindowData(int objectId, int slotId, Common.Data.ItemLevelCount unitItem, bool fromSelfLOcation)
        {
            _objectId = objectId;
            _slotId = slotId;
            _id = unitItem.id;
            _level = unitItem.level;
            _count = unitItem.count;
            _fromSelfLocation = fromSelfLOcation;
            _dataType = InfoWindowDataPath.FROM_GARRISON;
        }

        public InfoUnitWindowData(int objectId, int slotId, int unitId, int unitLevel, int unitCount, bool fromSelfLOcation)
        {
            _objectId = objectId;
            _slotId = slotId;
            _id = unitId;
            _level = unitLevel;
            _count = unitCount;
            _fromSelfLocation = fromSelfLOcation;
            _dataType = InfoWindowDataPath.FROM_GARRISON;
        }

        public InfoWindowDataPath DataType { get { return _dataType; } }
        public bool FromSelfLocation { get { return _fromSelfLocation; } }
        public int UnitId { get { return _id; } }
        public int UnitLevel { get { return _level; } }
        public int Count { get { return _count; } }
        public int ObjectId { get { return _objectId; } }
        public int SlotId { get { return _slotId; } }
    }
}
