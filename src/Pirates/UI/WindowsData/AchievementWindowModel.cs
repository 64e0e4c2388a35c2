/*
 * Plain data for the achievements window: a list of achievements, each with a title, level,
 * next-level message, rewards and progress. The views treat Level as 0 to 3 and CurrentProgress as
 * a fraction where 1 means complete.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class AchievementsWindowData : WindowData
    {
        public Achievement[] Achievements;

    }

    public class Achievement
    {
        public string Title;
        public int Level;
        public string NextLevelQuestMessage;
        public AchievementReward[] AchievementRewards;
        public float CurrentProgress;
    }

    public class AchievementReward
    {
        public int RewardQuantity;
        public int SpriteId;
    }

    
}
