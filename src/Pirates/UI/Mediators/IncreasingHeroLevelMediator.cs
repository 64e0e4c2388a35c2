/*
 * Drives the popup shown when the hero gains a level. It fills the view with localized labels and
 * with the hero's new level, icon and stat gains, looks up the level-up reward, and grants that
 * reward when the reward button is clicked. Mediate builds the reward filter and subscribes to the
 * click. ShowStart pushes the labels first and then the data. The looked-up reward sits in a field
 * that ShowStart sets and the click handler consumes.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.IncreaseHeroLevel.Data;
using Pirates.UI.Views;
using System.Linq;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;
using Common.Data;

namespace Pirates.UI.Mediators
{
    public class IncreasingHeroLevelMediator : BaseWindowMediator<IncreasingHeroLevelPopupView>
    {
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private HeroManager _heroManager;
        [Inject] private ActionRewardsRecordMap _actionRewardsRecordMap;
        [Inject] private ItemManager _itemManager;
        
        /// <summary>
        /// Reused across shows; WindowData overwrites every field, and Gems is reset to zero when no
        /// reward record is found.
        /// </summary>
        private IncreaseHeroLevelData _windowData = new IncreaseHeroLevelData();
        private LocalizationData _localizationData = new LocalizationData();
        private MatchActionRecord _matchActionRecord;
        private ItemLevelCount _gemsReward = null;

        /// <summary>
        /// Rewrites every label into the same cached object on each read, so the strings are in the
        /// current language at each show.
        /// </summary>
        private LocalizationData LocalizationData
        {
            get
            {
                _localizationData.Gems = _localizationManager.Get("gems");
                _localizationData.GetReward = _localizationManager.Get("quest_get_reward");
                _localizationData.HeroGot = _localizationManager.Get("hero_lvl");
                _localizationData.Level = _localizationManager.Get(UIText.Lvl);
                _localizationData.Power = _localizationManager.Get("power");
                _localizationData.Rewards = _localizationManager.Get("reward");
                _localizationData.SkillPoints = _localizationManager.Get(UIText.SkillPoint);

                return _localizationData;
            }
        }

        private IncreaseHeroLevelData WindowData
        {
            get
            {
                // Relies on _matchActionRecord, which only Mediate creates, so Mediate must run
                // before ShowStart. The filter is keyed by the current level: at level 5 it asks
                // for Hero ChangeLevel rewards with id -1 at level 5.
                _matchActionRecord.Filter.level = _heroManager.Level;
                _windowData.Icon = _spriteManager.GetSprite(_heroManager.Icon);
                _windowData.Level = _heroManager.Level;
                _windowData.SkillPoints = _heroManager.SkillPointsDelta;
                _windowData.MonsterSkillPoints = _heroManager.MonsterSkillPointsDelta;
                _windowData.Power = _heroManager.PowerDelta;

                // Clears the previous show's reward. When no record or item matches, the view then
                // shows +0 and a click grants nothing.
                _gemsReward = null;
                _windowData.Gems = 0;
                ActionsRewardRecord[] records = _actionRewardsRecordMap.GetRecords(_matchActionRecord);
                if (!records.IsNullOrEmpty())
                {
                    ActionsRewardRecord record = records.FirstOrDefault();
                    if (record != null && !record.items.IsNullOrEmpty())
                    {
                        // The first item of the first matching record becomes the reward. If its
                        // count is 20, the view shows +20 and a click credits 20 of that item id.
                        _gemsReward = record.items.FirstOrDefault();
                        if (_gemsReward != null)
                        {
                            _windowData.Gems = _gemsReward.count;
                        }
                    }
                }

                return _windowData;
            }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _matchActionRecord = new MatchActionRecord
            {
                Filter = new ActionsRewardRecord
                {
                    actor = GameObjectType.Hero,
                    action = GameActionType.ChangeLevel,
                    id = -1
                }
            };
            Target.OnGetRewardClick += OnGetRewardClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.OnGetRewardClick -= OnGetRewardClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // Labels must be set before the data, because the view skips the level text while its
            // localization is still null.
            Target.LocalizationData = LocalizationData;
            Target.SetData(WindowData);
        }

        private void OnGetRewardClick()
        {
            if (_gemsReward != null)
            {
                _itemManager.UserStorage.IncreaseItemValue(_gemsReward.id, _gemsReward.count, 1);
            }

            // Clearing the reward means further clicks during the same show grant nothing more.
            _gemsReward = null;
        }
    }
}
