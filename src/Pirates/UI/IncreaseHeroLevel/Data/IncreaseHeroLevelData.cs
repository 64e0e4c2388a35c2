/*
 * Holds, as plain settable properties on a WindowData subclass, an AsyncSprite icon and five
 * integers: level, skill points, monster skill points, power and gems.
 */
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.IncreaseHeroLevel.Data
{
    public class IncreaseHeroLevelData : WindowData
    {
        public IncreaseHeroLevelData()
        {

        }

        public AsyncSprite Icon  { get; set; }

        public int Level { get; set; }

        public int SkillPoints { get; set; }

        public int MonsterSkillPoints { get; set; }

        public int Power { get; set; }

        public int Gems { get; set; }
    }
}
