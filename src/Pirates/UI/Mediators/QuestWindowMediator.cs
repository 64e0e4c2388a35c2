/*
 * Runs the quest window. On Mediate it pairs three tab mediators, keyed 0, 1 and 2, with tab views
 * taken from Target, injects them and mediates them. It also subscribes to tab toggles and
 * localization changes. While the window is shown it listens to the quest manager's CHANGE event.
 * Each fill recounts the info bubbles, filters QuestManager.Collection down to items whose Type
 * equals the selected tab key, and formats and localizes them. It then hands them to that tab's
 * mediator only if the mediator reports they need updating. The selected tab is kept across hide
 * and show.
 */
using UnityEngine;
using Pirates.UI.WindowsData;
using Pirates.UI.Views;
using System.Collections.Generic;
using Pirates.Utilities;
using Pirates.Managers;
using Injection;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators
{
    public class QuestWindowMediator : BaseWindowMediator<QuestWindowView>
    {
        /// <summary>
        /// Six bubble slots, two per quest type: SetInfloBubbles builds the index as Type * 2 plus
        /// 0 or 1.
        /// </summary>
        private const int _totalInfoBubblesQuantity = 6;

        [Inject]
        private QuestManager _questManager;

        [Inject]
        private IInject _inject;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;

        /// <summary>
        /// Used both as a key into _mediatorViewCollection and as the QuestItemData.Type filter. It
        /// starts at 0 and is never reset on hide, so reopening the window returns to the last tab.
        /// </summary>
        private int _defaultOrLastSelectedTab;

        /// <summary>
        /// Holds the last array that passed IsNeedToUpdateItems; CloseQuestRewardWrappers reads it.
        /// </summary>
        private QuestItemData[] _data;


        /// <summary>
        /// Keys 0 to 2 match the QuestType constants; RegisterTabMediators fills it.
        /// </summary>
        private Dictionary<int, QuestMediatorView> _mediatorViewCollection = new Dictionary<int, QuestMediatorView>();

        public QuestWindowMediator() { }

        /// <summary>
        /// Builds a new entity with one lookup per field on every read, so callers read it once and
        /// share the result.
        /// </summary>
        private QuestWindowEntity EntityData
        {
            get
            {
                if (_localizationManager == null) throw new System.NullReferenceException("_localizationManager is null");
                return new QuestWindowEntity()
                {
                    Title = _localizationManager.Get("quests"),
                    QuestsRegular = _localizationManager.Get("quests_regular"),
                    QuestsClan = _localizationManager.Get("quests_clan"),
                    QuestsVip = _localizationManager.Get("quests_vip"),

                    QuestRefresh = _localizationManager.Get("quest_refresh"),
                    QuestType = _localizationManager.Get("quest_type"),
                    QuestTime = _localizationManager.Get("quest_time"),
                    QuestCompleted = _localizationManager.Get("quest_completed"),
                    Perform = _localizationManager.Get("perform"),
                    SpeedUp = _localizationManager.Get("speed_up"),
                    QuestGetReward = _localizationManager.Get("quest_get_reward"),
                    QuestReward = _localizationManager.Get("quest_reward"),
                    HeroExp = _localizationManager.Get("hero_exp"),
                    QuestCompletedItem = _localizationManager.Get("quest_completed_item"),
                    Refresh = _localizationManager.Get("refresh"),
                    QuestVipDeactivated = _localizationManager.Get("quest_vip_deactivated"),
                    VipStatus = _localizationManager.Get("vip_status"),
                    Instant = _localizationManager.Get(UIText.Instant),
                    LoyalityPoints = _localizationManager.Get("loyality_points"),

                    ShowMore = _localizationManager.Get("reward_show"),
                    HideAll = _localizationManager.Get("reward_hide"),
                    Level1 = _localizationManager.Get("lvl_1"),
                    Level2 = _localizationManager.Get("lvl_2"),
                    Level3 = _localizationManager.Get("lvl_3"),
                    Level4 = _localizationManager.Get("lvl_4"),
                    Level5 = _localizationManager.Get("lvl_5"),
                    Level6 = _localizationManager.Get("lvl_6"),
                    Level7 = _localizationManager.Get("lvl_6"),
                    Level8 = _localizationManager.Get("lvl_6")
                };
            }
        }

        public override void Mediate(object value)
        {
            if (Target != null)
            {
                // Target must be initialized first, because RegisterTabMediators reads the tab
                // views from it and tabs must be registered before MediateTabMediators iterates
                // them.
                Target.Initialize();
                Target.TOGGLE_CHANGE += OnTabIndexChange;
                RegisterTabMediators();
                MediateTabMediators();
                Target.IninializeBubbleView(_inject);
            }

            // Subscribed even when Target is null; UnMediate removes it.
            _localizationManager.LocalizationChanged += LocalizationChanged;
            base.Mediate(value);
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // Kept only while shown; HideStart unsubscribes.
            _questManager.CHANGE += DataChange;
            ShowTabByIndex(_defaultOrLastSelectedTab);
            var windowEntity = EntityData;
            // Every tab receives the same entity instance.
            foreach (var mediatorView in _mediatorViewCollection.Values)
            {
                if (mediatorView == null || mediatorView.Mediator == null) continue;
                mediatorView.Mediator.WindowEntity = windowEntity;
            }

            if (Target != null)
            {
                Target.SelectTab(_defaultOrLastSelectedTab);
                Target.SetData(windowEntity);

                // If Data is a QuestData with CloseAllRewards false, DataChange keeps each item's
                // IsRewardsVisible. If Data is null, another type, or has the flag true,
                // OnStartSetData sets IsRewardsVisible to false on the selected tab's items.
                QuestData data = Data as QuestData;
                if (data != null && data.CloseAllRewards == false)
                {
                    DataChange();
                }
                else OnStartSetData();
            }
        }

        public override void HideStart()
        {
            base.HideStart();
            _questManager.CHANGE -= DataChange;
            // Clears every tab's IsDataAdded so the next show adds items again instead of
            // returning early in AddQuests.
            ResetData();
        }

        public override void UnMediate()
        {
            base.UnMediate();

            _localizationManager.LocalizationChanged -= LocalizationChanged;
            UnmediateTabMediators();
        }

        /// <summary>
        /// Only clears each tab's content; nothing is re-added here and IsDataAdded flags are left
        /// as they are.
        /// </summary>
        private void LocalizationChanged()
        {
            foreach (var mediatorView in _mediatorViewCollection.Values)
            {
                if (mediatorView == null) continue;
                mediatorView.Mediator.ClearContent();
            }
        }

        #region tab regestration and demediation

        private void RegisterTabMediators()
        {
            // Clearing first matters because Dictionary.Add throws on a duplicate key if Mediate
            // runs twice.
            _mediatorViewCollection.Clear();
            _mediatorViewCollection.Add(0, new QuestMediatorView(new QuestUsualTabBaseMediator(), Target.UsualQuestsView));
            _mediatorViewCollection.Add(1, new QuestMediatorView(new QuestGeneralTabBaseMediator(), Target.GeneralQuestsView));
            _mediatorViewCollection.Add(2, new QuestMediatorView(new QuestVipTabBaseMediator(), Target.VipQuestsView));
        }

        private void MediateTabMediators()
        {
            foreach (QuestMediatorView mediatorView in _mediatorViewCollection.Values)
            {
                var mediator = mediatorView.Mediator;
                // Each tab gets its own freshly built entity here; ShowStart later replaces them
                // with one shared instance.
                mediator.WindowEntity = EntityData;
                var view = mediatorView.View;
                // Injection happens before Mediate so the tab mediator's injected fields exist
                // while it mediates.
                _inject.Inject(mediator);
                mediator.Mediate(view);
            }
        }

        private void UnmediateTabMediators()
        {
            foreach (var mediatorView in _mediatorViewCollection.Values)
            {
                mediatorView.Mediator.Unmediate();
            }
        }

        #endregion

        private void OnTabIndexChange(int index)
        {
            // Stored before the refill because OnStartSetData and AddQuests read the field, not
            // the argument.
            _defaultOrLastSelectedTab = index;
            ShowTabByIndex(index);
            OnStartSetData();
        }

        /// <summary>
        /// Hides every tab except index, then shows it. The indexer throws KeyNotFoundException for
        /// an index that is not a key, such as 3.
        /// </summary>
        private void ShowTabByIndex(int index)
        {
            foreach (int key in _mediatorViewCollection.Keys)
            {
                if (_mediatorViewCollection[key] == null) continue;

                if (key != index)
                {
                    _mediatorViewCollection[key].Mediator.HideView();
                }
            }

            QuestMediatorView viewToActivate = null;
            viewToActivate = _mediatorViewCollection[index];
            if (viewToActivate != null)
            {
                viewToActivate.Mediator.ShowView();
            }
        }

        private void ResetData()
        {
            foreach (QuestMediatorView questView in _mediatorViewCollection.Values)
            {
                if (questView == null) continue;

                questView.IsDataAdded = false;
            }
        }

        /// <summary>
        /// Refills the selected tab from the manager and hides every listed item's rewards. It does
        /// not reset IsDataAdded. For example, switching from tab 0 to 1 and back to 0 without
        /// hiding leaves tab 0 flagged, so AddQuests returns before re-adding.
        /// </summary>
        private void OnStartSetData()
        {
            if (_questManager == null)
                return;

            SetInfloBubbles();
            QuestItemData[] collection = _questManager.Collection;
            var itemCollection = new List<QuestItemData>();
            if (!collection.IsNullOrEmpty())
            {
                foreach (var item in collection)
                {
                    // Skips entries that convert to false and entries of other tabs.
                    if (!item || item.Type != _defaultOrLastSelectedTab) continue;
                    item.IsRewardsVisible = false;
                    itemCollection.Add(item);
                }
            }
            AddQuests(itemCollection.ToArray());
        }

        /// <summary>
        /// Runs on quest manager changes. It resets IsDataAdded on all tabs so AddQuests goes
        /// through, and leaves IsRewardsVisible untouched so open reward panels stay open.
        /// </summary>
        private void DataChange()
        {
            if (_questManager == null)
                return;

            SetInfloBubbles();

            foreach (var mediatorView in _mediatorViewCollection.Values)
            {
                if (mediatorView == null) continue;
                mediatorView.IsDataAdded = false;
            }

            var itemCollection = new List<QuestItemData>();
            // A null collection is treated as empty here, as in OnStartSetData.
            foreach (QuestItemData item in _questManager.Collection ?? new QuestItemData[0])
            {
                if (item == false || item.Type != _defaultOrLastSelectedTab) continue;
                itemCollection.Add(item);
            }
            AddQuests(itemCollection.ToArray());
        }

        /// <summary>
        /// With no items or no tabs the selected tab is only cleared. A tab already filled since
        /// its flag was reset is left alone.
        /// </summary>
        private void AddQuests(QuestItemData[] data)
        {
            if (data.IsNullOrEmpty() || _mediatorViewCollection.IsNullOrEmpty())
            {
                ClearContent(_defaultOrLastSelectedTab);
                return;
            }

            QuestMediatorView view;
            _mediatorViewCollection.TryGetValue(_defaultOrLastSelectedTab, out view);
            if (view == null || view.IsDataAdded) return;
            if (view.Mediator == null) return;

            // Time strings are written into the shared item objects before localization and the
            // update check.
            AddFormattedTime(data);
            // Localized before the tab mediator sees the data: it may refill its rows in place.
            foreach (QuestItemData questItemData in data)
            {
                if (questItemData == false) continue;
                questItemData.LocalizedName = _localizationManager.Get(questItemData.Name);
                questItemData.LocalizedDescription = _localizationManager.Get(questItemData.Description);
            }
            
            // When the mediator reports no change, nothing is cleared or stored and IsDataAdded
            // stays false, so the next call checks again.
            if (!view.Mediator.IsNeedToUpdateItems(data))
                return;

            // Content is cleared before adding so rows from the previous data do not stay
            // alongside the new ones.
            ClearContent(_defaultOrLastSelectedTab);
            _data = data;
            foreach (QuestItemData questItemData in data)
            {
                if (questItemData == false || questItemData.Type != _defaultOrLastSelectedTab)
                    continue;
                view.Mediator.AddQuestItem(questItemData);
            }
            // Set only after all items are added; ClearUseLessItems runs after that.
            view.IsDataAdded = true;

            view.Mediator.ClearUseLessItems();
        }

        /// <summary>
        /// Counts quests per bubble slot and always pushes the array, so stale counts are replaced
        /// by zeros when the collection is null or empty.
        /// </summary>
        private void SetInfloBubbles()
        {
            int[] infoBubblesQuantities = new int[_totalInfoBubblesQuantity];
            if (_questManager.Collection.IsNullOrEmpty())
            {
                Target.SetInfoBubblesData(infoBubblesQuantities);
                return;
            }

            foreach (var quest in _questManager.Collection)
            {
                // Only quests with RemainingTime of 0 or less are counted.
                if (quest == false || quest.RemainingTime > 0) continue;
                // Zero time goes to the odd slot and negative time to the even slot. For example,
                // Type 1 with time 0 gives 1 * 2 + 1 = 3, and Type 2 with time -5 gives 4. Type 3
                // would give 6 or 7, which the range check drops.
                int index = quest.Type * 2 + (quest.RemainingTime == 0 ? 1 : 0);
                if (infoBubblesQuantities.IsIndexInRange(index))
                {
                    infoBubblesQuantities[index] += 1;
                }
            }
            Target.SetInfoBubblesData(infoBubblesQuantities);
        }

        private void AddFormattedTime(QuestItemData[] data)
        {
            // Without an injected TimeFormat the formatted strings keep their previous values.
            if (data.IsNullOrEmpty() || _timeFormat == null) return;
            foreach (QuestItemData item in data)
            {
                if (item == false) continue;
                item.MaxQuestValueFormatted =
                    _timeFormat.BuildFormat(item.MaxQuestValue, false, true,
                        true, true, true);
                item.RemainingTimeFormatted =
                    _timeFormat.BuildFormat(item.RemainingTime, false, true,
                        true, true, true);
            }
        }

        private void CloseQuestRewardWrappers()
        {
            // Returns without change while the window manager's current window is
            // BUY_AND_USE_OBJECT.
            if (_mediatorViewCollection.IsNullOrEmpty()
                || _windowManager.CurrentWindow == WindowId.BUY_AND_USE_OBJECT)
                return;

            if (_data.IsNullOrEmpty())
                return;

            // Sets IsRewardsVisible to false on each non-null item of the last stored array.
            foreach (QuestItemData questItemData in _data)
            {
                if (questItemData == false) continue;
                questItemData.IsRewardsVisible = false;
            }
        }

        private void ClearContent(int index)
        {
            if (_mediatorViewCollection.IsNullOrEmpty())
                return;

            QuestMediatorView view = null;
            // TryGetValue leaves view null for a missing key instead of throwing.
            _mediatorViewCollection.TryGetValue(index, out view);
            if (view != null && view.Mediator != null)
            {
                view.Mediator.ClearContent();
            }
        }
    }
}
