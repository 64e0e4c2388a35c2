/*
 * Base achievement listener: it keeps a level and, in Initialize, looks up the record for its type
 * and level in the injected record map to fill AchievementId and CompleteValue.
 */
using Injection;
using Locations;
using Records.Initialization;

namespace Pirates.Managers
{
    public class AchievementListener
    {
        /// <summary>
        /// Set by injection; Initialize reads it, so the listener must be injected before
        /// Initialize.
        /// </summary>
        [Inject] protected AchievementRecordMap _achievementRecordMap;

        private Location _location;
        private string _achievementId;
        private int _completeValue;
        protected AchievementType _type;
        protected int _level;

        public AchievementListener(int level)
        {
            _type = AchievementType.None;
            _level = level;
        }

        public Location Location { get => _location; set => _location = value; }

        public string AchievementId { get => _achievementId; set => _achievementId = value; }
        
        public int CompleteValue { get => _completeValue; set => _completeValue = value; }

        /// <summary> Инициализация подписки </summary>
        public virtual void Initialize()
        {
            var achievement = _achievementRecordMap.GetAchievement(_type, _level);
            // No matching record leaves the id and value unchanged.
            if (achievement == null) return;
            AchievementId = achievement.id;
            CompleteValue = achievement.value;
        }

        /// <summary> Освобождение подписки </summary>
        public virtual void Dispose()
        {

        }
    }
}
