/*
 * Carries a unit's id, level and count from ItemLevelCount together with a housing-space value,
 * all set by the constructor.
 */
using Common.Data;
using UnityEngine;

namespace Common.Data
{
    public class CreateUnitItemData : ItemLevelCount
    {
        public int housingSpace;

        public CreateUnitItemData(int id, int level, int count, int housingSpace)
        {
            this.id = id;
            this.level = level;
            this.count = count;
            this.housingSpace = housingSpace;
        }
    }
}
