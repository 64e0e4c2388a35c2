using System;
namespace Types
{
    /// <summary>
    /// Type of the pirate boat prefab. For getting different boat types, we can set polymorphic boats for different actors.
    /// </summary>
    public class BoatPrefabType
    {
        public const string ENEMY_BOAT = "enemy_boat";
        public const string HERO_BOAT = "hero_boat";
        public const string USUAL_BOAT = "usual_boat";
    }
}
