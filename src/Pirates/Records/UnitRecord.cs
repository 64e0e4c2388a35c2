using Locations.Battle;

namespace Pirates.Records
{
    /// <summary>
    /// One unit or hero kind of the initialization data, with its levels. The lower-case fields
    /// are read from the server's JSON; a level is an index into levels.
    /// </summary>
    public class UnitRecord : global::Records.IShowedInInfoWindow
    {
        #region Public fields

        public int               id;
        public UnitType          type;
        public int               trainPosition;
        public int               buildingId;
        public int               moveType;
        public TTargetsType      targetsType;
        public int               range;
        public int               timeBetweenAttacks;
        public int               prepareAttackTime;
        public int               searchPreferredTargets;
        public int               passiveSkillType;
        public int               passiveSkillRange;
        public int               passiveSkillParam;
        public float             defaultMoveSpeed;
        public string            prefabAim;
        public string[]          infoProgress;
        public string[]          infoText;
        public UnitLevelRecord[] levels;

        #endregion
        #region Public methods

        /// <summary>
        /// Null for a level the record does not hold.
        /// </summary>
        public UnitLevelRecord GetLevelInfo(int level)
        {
            if (levels == null || level < 0 || level >= levels.Length)
                return null;

            return levels[level];
        }

        public int MaxLevel => levels == null || levels.Length == 0 ? 0 : levels.Length - 1;

        public bool IsHero => type == UnitType.utGroundHero || type == UnitType.utAirHero;

        public string[] InfoProgress => infoProgress;
        public string[] InfoText => infoText;

        #endregion
    }
}
