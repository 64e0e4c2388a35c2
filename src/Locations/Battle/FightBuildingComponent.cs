using Locations.Components;
 
namespace Locations.Battle
{
    /// <summary>
    /// Компонент представления
    /// </summary>
    public class FightBuildingComponent : FightObjectComponent
    {
        /// <summary>
        /// Информация о здании на боевой локации.
        /// </summary>
        public FightBuildingInfo BuildingInfo;

        /// <summary>
        /// Id объекта на боевой локации.
        /// </summary>
        public int BuildingObjectId
        {
            get
            {
                // Throws if BuildingInfo was never assigned.
                return BuildingInfo.ObjectId;
            }
        }
    }
}
