/*
 * Reports the hero's level as a stepped achievement percentage of CompleteValue, at start and on
 * every level change. Once the value passes 100, it disposes itself, which removes the
 * level-change handler.
 */
using Injection;
using PlayService;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementHeroListener : AchievementListener
    {
        [Inject]
        private HeroManager _heroManager;

        public AchievementHeroListener(int level) : base(level)
        {
            _type = AchievementType.HeroLevel;
        }

        public override void Initialize()
        {
            base.Initialize();
            _heroManager.OnChangeLevel += ChangeHeroLevel;
            // Runs after subscribing so that an achievement already met at start can unsubscribe
            // at once.
            Validate();
        }

        private void Validate()
        {
            var level = _heroManager.Level;
            // Reaching exactly CompleteValue is counted as one more, so the result exceeds 100 and
            // completion is detected.
            if (level == CompleteValue)
            {
                ++level;
            }

            var currentPercent = (float)level / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
            
        }

        private void ChangeHeroLevel()
        {
            Validate();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_heroManager == null)
            {
                Debug.Log("[AchievementHeroListener] _heroManager == null");
                return;
            }
            _heroManager.OnChangeLevel -= ChangeHeroLevel;
        }
    }
}
