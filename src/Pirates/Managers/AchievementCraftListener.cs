/*
 * Counts hero inventory entries whose level is above zero and reports that count as a stepped
 * achievement percentage of CompleteValue. It recounts at start and after every completed craft,
 * and disposes itself once the reported percentage passes 100, which unsubscribes from craft
 * events.
 */
using Common.Data;
using Injection;
using PlayService;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementCraftListener : AchievementListener
    {
        [Inject]
        private CraftLogic _craftLogic;

        [Inject]
        private HeroInventoryManager _inventoryManager;

        public AchievementCraftListener(int level) : base(level)
        {
            _type = AchievementType.Craft;
        }

        public override void Initialize()
        {
            base.Initialize();
            _craftLogic.COMPLETE += CraftHandler;
            Validate();
        }

        private void Validate()
        {
            var opened = 0;

            var inventory = _inventoryManager.Inventory;
            // Entries are counted, not levels: an entry at level 3 adds one, just as one at level
            // 1 does.
            for (int i = 0; i < inventory.Count; ++i)
            {
                if (inventory[i].level > 0)
                {
                    ++opened;
                }
            }

            // An exact match is pushed past 100 percent so completion triggers Dispose below. The
            // int cast truncates, so 2 of 3 reports 66.
            if (opened == CompleteValue)
            {
                ++opened;
            }

            var currentPercent = (float)opened / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
        }

        private void CraftHandler(int id)
        {
            // The crafted id is not used; the whole inventory is recounted.
            Validate();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_craftLogic == null)
            {
                Debug.Log("[AchievementCraftListener] _craftLogic == null");
                return;
            }
            _craftLogic.COMPLETE -= CraftHandler;
        }
    }
}
