/*
 * Holds seven settable strings on an OverrodeOperator base, one for each text shown: hero got,
 * level, rewards, skill points, power, gems and get reward.
 */
namespace Pirates.UI.IncreaseHeroLevel.Data
{
    public class LocalizationData : OverrodeOperator
    {
        public string HeroGot { get; set; }
        public string Level { get; set; }
        public string Rewards { get; set; }
        public string SkillPoints { get; set; }
        public string Power { get; set; }
        public string Gems { get; set; }
        public string GetReward { get; set; }
    }
}
