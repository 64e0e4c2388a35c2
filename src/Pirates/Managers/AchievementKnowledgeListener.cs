/*
 * Reports the card manager's total knowledge count as a stepped achievement percentage of
 * CompleteValue. It updates on research events that are not skills and stops listening once the
 * percentage passes 100.
 */
using Injection;
using PlayService;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementKnowledgeListener : AchievementListener
    {
        [Inject]
        private CardManager _cardManager;

        public AchievementKnowledgeListener(int level) : base(level)
        {
            _type = AchievementType.Knowledge;
        }

        public override void Initialize()
        {
            base.Initialize();
            _cardManager.OnResearch += ResearchHandler;
            Validate();
        }

        private void Validate()
        {
            var listLevels = _cardManager.TotalKnowlageCount;
            if (listLevels == CompleteValue)
            {
                ++listLevels;
            }

            var currentPercent = (float)listLevels / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
        }

        private void ResearchHandler(int id, bool isSkill)
        {
            // Skill research is skipped; only other research triggers a recount.
            if (isSkill)
            {
                return;
            }

            Validate();
        }

        public override void Dispose()
        {
            // The handler is removed before base disposal, so this needs _cardManager to have been
            // injected.
            _cardManager.OnResearch -= ResearchHandler;
            base.Dispose();
        }
    }
}
