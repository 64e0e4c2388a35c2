/*
 * Stats for one unit level, with a string indexer that reads some of the integer fields by name
 * and returns them as long.
 */
namespace Pirates.Records
{
    public class UnitLevelRecord
    {
        #region Public fields

        public int    hitpoints;
        public int    damage;
        public int    defense;
        public int    speed;
        public double upkeep;
        public float  capacity;
        public double marchSpeed;
        public int    recoverySpeedHpPerMin;
        public int    ratingPoints;
        public long   experience;
        public int    destroyExp;
        public int    damageUponDeathId;
        public int    damageTypeId;
        public int    skillPoints;
        public int    npcSkillPoints;
        public int    energy;
        public int    recoverySpeedEnergyPerMin;
        public string prefab;
        public string prefabInfo;
        public string prefabShop;
        public string prefabQuestIcon;
        public string name;
        public string description;
        public int    attackType;
        public int    defenseType;
        #endregion

        /// <summary>
        /// Only eight names are recognised, matched case-sensitively: hitpoints, speed,
        /// recoverySpeedHpPerMin, experience, damageUponDeathId, damage, damageTypeId and
        /// skillPoints. Any other name, such as defense or energy, returns -1, which can't be told
        /// apart from a stored -1. Example: ["damage"] returns the damage field widened to long.
        /// </summary>
        public long this[string param]
        {
            get
            {
                switch (param)
                {
                    case "hitpoints":
                        return hitpoints;
                    case "speed":
                        return speed;
                    case "recoverySpeedHpPerMin":
                        return recoverySpeedHpPerMin;
                    case "experience":
                        return experience;
                    case "damageUponDeathId":
                        return damageUponDeathId;
                    case "damage":
                        return damage;
                    case "damageTypeId":
                        return damageTypeId;
                    case "skillPoints":
                        return skillPoints;
                }

                return -1;
            }
        }
    }
}
