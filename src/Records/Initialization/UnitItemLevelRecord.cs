/*
 * Data for one level of a unit item: itemFeck, research time, experience and a prefab name.
 */
using Pirates;
using Types;


namespace Records.Initialization
{
    public class UnitItemLevelRecord
    {
        public int itemFeck;
        public int researchTime;
        public int experience;
        public string prefab;
    }
}
