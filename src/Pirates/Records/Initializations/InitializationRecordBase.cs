/*
 * Source of initialization records whose virtual getters return empty arrays, so a subclass
 * overrides only the lists it supplies.
 */
namespace Pirates.Records.Initializations
{
    public class InitializationRecordBase
    {
        public virtual BuildingRecord[] GetBuildings()
        {
            return new BuildingRecord[0];
        }

        public virtual ItemShopRecord[] GetShopItems()
        {
            return new ItemShopRecord[0];
        }
    }
}
