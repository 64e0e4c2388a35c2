using Locations.Components;

namespace Locations.Battle
{
    /// <summary>
    /// Компонент представления
    /// </summary>
    public class FightObjectComponent : LocationObjectComponent
    {
        /// <summary>
        /// Информация об актере на боевой локации.
        /// </summary>
        public TFightActor Actor;

        /// <summary>
        /// Id объекта на боевой локации.
        /// </summary>
        public int FightObjectId
        {
            get
            {
                // Throws if Actor was never assigned.
                return Actor.FightObjectId;
            }
        }
    }
}
