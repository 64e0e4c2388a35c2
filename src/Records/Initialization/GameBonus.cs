using SimpleJSON;

namespace Records.Initialization
{
    /// <summary>
    /// Описывает временный бонус, который игрок может получить, посетив определенную локацию
    /// </summary>
    public sealed class GameBonus
    {
        /// <summary>
        /// A temporary bonus. buffs lists the ids it applies.
        /// </summary>
        public int id;
        public string image;
        public string name;
        public string description;
        public bool instant;
        public int[] buffs;
    }
}
