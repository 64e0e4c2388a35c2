using Locations.Battle;

namespace Pirates.Records
{
    /// <summary>
    /// One building kind of the initialization data, with its levels. The lower-case fields are
    /// read from the server's JSON; a level is an index into levels.
    /// </summary>
    public class BuildingRecord : global::Records.IShowedInInfoWindow
    {
        #region Public fields

        public int                   id;
        public int                   type;
        public int                   baseId;
        public int                   resourceId;
        public int                   defBuildingType;
        public string                name;
        public string                description;
        public string                prefabShop;
        public Size                  size;
        public int                   minRange;
        public int                   maxRange;
        public int                   triggerRange;
        public int                   targetsType;
        public int                   timeBetweenAttacks;
        public int                   prepareAttackTime;
        public int                   searchPreferredTargetId;
        public bool                  needCountShots;
        public string[]              infoProgress;
        public string[]              infoText;
        public BuildingLevelRecord[] levels;

        #endregion
        #region Public methods

        /// <summary>
        /// Null for a level the record does not hold.
        /// </summary>
        public BuildingLevelRecord GetLevel(int level)
        {
            if (levels == null || level < 0 || level >= levels.Length)
                return null;

            return levels[level];
        }

        public int MaxLevel => levels == null || levels.Length == 0 ? 0 : levels.Length - 1;

        public TBuildingType BuildingType => (TBuildingType)type;

        /// <summary>
        /// Half the footprint in fight units; a grid cell is 8 of them.
        /// </summary>
        public int FightHalfSize => size.width * 4;

        /// <summary>
        /// The square that blocks movement: a clan attack house blocks one cell only.
        /// </summary>
        public int MoveSize => BuildingType == TBuildingType.btClanAttackHouse ? 1 : size.width;

        public string[] InfoProgress => infoProgress;
        public string[] InfoText => infoText;

        #endregion
    }
}
