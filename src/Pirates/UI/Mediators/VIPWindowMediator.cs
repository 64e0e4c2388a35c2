/*
 * Runs the VIP status window. On show it reads the VIP manager's type, level, points and remaining
 * time, builds the bonus list from buff and VIP records, adds daily-entrance text from the gifts
 * manager, and pushes all of it into the view. Manager and localization events are bound in
 * Mediate and unbound in UnMediate. View button events and the timer tick are bound in Open and
 * unbound in HideStart. The button handlers open the buy-and-use window for VIP time or points, or
 * the gold window. The gold-upgrade confirmation checks the player's gems and queues actions
 * through the action manager.
 */
using Injection;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Records.VIP;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using Types;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Mediators {

    public class VIPWindowMediator : BaseWindowMediator<VIPWindowView> {
        /// <summary>
        /// Prefix for the per-level sprite names; GetSprite appends the level padded to two digits.
        /// </summary>
        private const string SpritePrefix = "vip_lvl_";
        /// <summary>
        /// Buff id that GetBonuses lets into the bonus list at most once, even if several records
        /// carry it.
        /// </summary>
        private int _magicBonus = 4301;
        /// <summary>
        /// Prefix for the auto-complete quest icons; entry i gets this prefix followed by i + 1, so
        /// entry 1 asks for "buffs_32".
        /// </summary>
        private string _autoCompleateQuestPrefix = "buffs_3";
        /// <summary>
        /// Sprite key for the fixed VIP icon entry that always closes the bonus list.
        /// </summary>
        private string _premiumIconBuff = "buffs_35";

        [Inject]
        protected ITimer _timerManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        protected VIPManager _vipManager;
        [Inject]
        TimeFormat _timeFormat;
        [Inject]
        protected LocalizationManager _localizationManager;
        [Inject]
        protected BuffRecordMap _buffRecordMap;
        [Inject]
        ActionManager _actionManager;
        [Inject]
        RequirementRecordMap _requirementRecordMap;
        [Inject]
        PlayerProfile _playerProfile;
        [Inject]
        ItemManager _itemManager;
        [Inject]
        INotificationManager _notificationManager;
        [Inject]
        protected GiftsManager _giftManager;
        [Inject]
        VIPRecordMap _vipRecordMap;
        [Inject]
        BuffManager _buffManager;

        /// <summary>
        /// Holds the localized strings; _vipEntitysProp builds it lazily and LocalizationChanged
        /// clears it. Open and SetLevelData read this field directly, so it must have been filled
        /// through the property first.
        /// </summary>
        protected VipEntitys _vipEntitys;

        /// <summary>
        /// State of the last buy-and-use window opened from here; ACTIVATE acts only while it is
        /// ViewState.Vip.
        /// </summary>
        ViewState _viewState;
        protected int _currentTime;

        /// <summary>
        /// Rebuilt by Open with one sprite per level, index 0 holding level 1.
        /// </summary>
        protected List<AsyncSprite> sprites = new List<AsyncSprite>(20);

        /// <summary>
        /// Builds the string set once, on the first read after the cache is empty, and returns the
        /// same instance after that.
        /// </summary>
        protected VipEntitys _vipEntitysProp {
            get {
                if (!_vipEntitys) {
                    _vipEntitys = new VipEntitys();
                    _vipEntitys.Title = _localizationManager.Get("vip_silver");
                    _vipEntitys.VipDescription = _localizationManager.Get("vip_description");
                    _vipEntitys.Max = _localizationManager.Get("maximum");
                    _vipEntitys.VipLevelUp = _localizationManager.Get("vip_level_up");
                    _vipEntitys.VipActivate = _localizationManager.Get("vip_activate");
                    _vipEntitys.VipExtend = _localizationManager.Get("vip_extend");
                    _vipEntitys.VipGold = _localizationManager.Get("vip_gold");
                    _vipEntitys.VipSessionCurrent = _localizationManager.Get("vip_session_current");
                    _vipEntitys.Day = _localizationManager.Get("day");
                    _vipEntitys.VipSessionNextEnter = _localizationManager.Get("vip_session_next_enter");
                    _vipEntitys.Points = _localizationManager.Get("points");
                    _vipEntitys.VipSessionActivate = _localizationManager.Get("vip_session_activate");
                    _vipEntitys.VipActiveBns = _localizationManager.Get("vip_active_bns");
                    _vipEntitys.VipDescriptionBuy = _localizationManager.Get("vip_description_buy");
                    _vipEntitys.VipGoldBuy = _localizationManager.Get("vip_gold_buy");
                    _vipEntitys.ActivateGoldVip = _localizationManager.Get("vip_gold_help");
                    _vipEntitys.SilverVipLevel = _localizationManager.Get("vip_description_10");
                }
                return _vipEntitys;
            }
        }

        /// <summary>
        /// Manager subscriptions last for the whole mediation, not just while the window is shown.
        /// </summary>
        public override void Mediate(object value) {
            base.Mediate(value);

            if (_vipManager != null) {
                _vipManager.Compleate += CompleateHandler;
                _vipManager.ACTIVATE += ACTIVATE;
            }

            if (_localizationManager != null) {
                _localizationManager.LocalizationChanged += LocalizationChanged;
            }
        }

        /// <summary>
        /// Assigning the entity through the property before Open fills _vipEntitys, which Open
        /// reads directly.
        /// </summary>
        public override void ShowStart() {
            base.ShowStart();

            if (Target != null) {
                Target.VipEntitys = _vipEntitysProp;
            }
            Open();
        }

        /// <summary>
        /// Removes exactly the view and timer handlers that Open adds, so repeated show/hide cycles
        /// don't stack subscriptions.
        /// </summary>
        public override void HideStart() {
            base.HideStart();
            Target.ACTIVATE -= ActivateHandler;
            Target.LEVEL_UP -= LevelupHandler;
            Target.GOLD_STATUS -= GoldStatusHandler;
            Target.EXTEND_STATUS -= ExtendHandler;
            Target.TOGGLE_SELECT -= ToggleHandler;
            _timerManager.TICK -= TickHandler;
        }

        public override void UnMediate() {
            base.UnMediate();

            if (_vipManager != null) {
                _vipManager.Compleate -= CompleateHandler;
                _vipManager.ACTIVATE -= ACTIVATE;
            }
            if (_localizationManager != null) {
                _localizationManager.LocalizationChanged -= LocalizationChanged;
            }
        }

        /// <summary>
        /// Returns without touching the view when there is no VIP manager. In that case no events
        /// are bound either.
        /// </summary>
        protected virtual void Open() {
            if (_vipManager == null) {
                return;
            }
            VIPWindowEntity entity = new VIPWindowEntity();
            entity.vipType = _vipManager.VIPType;
            entity.extendTime = (int)_vipManager.RemainingTime;
            entity.currentLevel = _vipManager.Level;
            entity.levelCount = _vipManager.MaxLevelsCount;
            entity.currrentPoints = _vipManager.Points;
            // Lower bound of the progress bar is the threshold of the player's current level.
            entity.minPoints = _vipManager.GetPointsForLevel(entity.currentLevel);
            // The upper bound is the threshold of the next level, or the level's own threshold at
            // the last level. For example, at level 3 the bar
            // runs from the points for level 3 to the points for level 4.
            entity.maxPoints = _vipManager.GetPointsForLevel(entity.currentLevel >= _vipManager.MaxLevelsCount ? entity.currentLevel : entity.currentLevel + 1);
            // Button text is "extend" while VIP is active and "activate" otherwise.
            entity.ActivateButtonLbl = _vipManager.IsActive ? _vipEntitys.VipExtend : _vipEntitys.VipActivate;
            entity.GoldMaxLevel = _vipManager.MaxGoldLevels;
            entity.SilverMaxLevel = _vipManager.MaxSilverLevels;
            entity.items = new List<VIPBonusItemEntity>();
            entity.items = GetBonuses(_vipManager.VIPType, _vipManager.Level);
            // True only for a silver VIP at the last silver level, the point where the view offers
            // the gold upgrade.
            entity.IsSilverCompleateAndGoldNotActivated = _vipManager.VIPType == VIPType.Silver && _vipManager.Level == _vipManager.MaxSilverLevels;
            SetEnteranceData(entity);
            // With levelCount 10 this requests vip_lvl_01 through vip_lvl_10.
            sprites = new List<AsyncSprite>(20);
            for (int i = 1; i <= entity.levelCount; i++) {
                sprites.Add(GetSprite(i));
            }
            Target.SetContent(entity);
            Target.ACTIVATE += ActivateHandler;
            Target.LEVEL_UP += LevelupHandler;
            Target.GOLD_STATUS += GoldStatusHandler;
            Target.EXTEND_STATUS += ExtendHandler;
            Target.TOGGLE_SELECT += ToggleHandler;
            // The tick is bound only while time remains; TickHandler unbinds it once the time
            // drops below zero.
            if (_vipManager.RemainingTime > 0)
            {
                _timerManager.TICK += TickHandler;
            }

            // Called once directly so the view shows the remaining time at once, even when no tick
            // was bound.
            TickHandler();
            // A VipWindowData with ShowBuyGoldPopUp set comes from the path built in
            // ConfirmationSpendResource, so returning after buying gems reopens the gold
            // confirmation.
            VipWindowData data = Data as VipWindowData;
            if (data != null && data.ShowBuyGoldPopUp)
            {
                ShowBuyGoldVipHandler();
            }
        }

        /// <summary>
        /// Falls back to "1 days" when there is no current daily record. nextBonus is left unset
        /// when there is no next record. Nothing is filled when the gifts manager is absent.
        /// </summary>
        protected void SetEnteranceData(VIPWindowEntity entity) {
            if (_giftManager) {
                global::Net.Summary.ConnectionSeriesInfoSummary summary = _giftManager.GetCurrentDailyData();
                if (summary != null) {
                    entity.currentDaySession = string.Format("{0} {1}", summary.day, _localizationManager.Get("days"));
                } else {
                    entity.currentDaySession = string.Format("1 {0}", _localizationManager.Get("days"));
                }
                summary = _giftManager.GetNextDailyData();
                if (summary != null) {
                    entity.nextBonus = string.Format("{0} {1}", summary.points, _localizationManager.Get("vip_points"));
                }
            }
        }

        /// <summary>
        /// Passes this window's Id and Data as the return path so the gold window can come back
        /// here with the same data.
        /// </summary>
        protected void GoldStatusHandler() {
            PathWindow data = new PathWindow();
            data.Id = this.Id;
            data.data = Data;
            _windowManager.Open(WindowId.VIP_GOLD_WINDOW, null, data);
        }

        /// <summary>
        /// Opens the buy-and-use window for VIP time. It uses ProgressBar state while VIP is active
        /// and Vip state otherwise, and stores that state so ACTIVATE can tell whether to reopen.
        /// </summary>
        protected void ExtendHandler() {
            BuyAndUseObjectData data = new BuyAndUseObjectData();
            data.Title = "vip_status_activate";
            data.ActionType = ItemActionType.PremiumTime;
            data.ProgressName = "active";
            data.ProgressTitle = "vip_status";
            if (_vipManager != null) {
                data.State = _vipManager.IsActive ? ViewState.ProgressBar : ViewState.Vip;
                _viewState = data.State;
                data.MaxProgressValue = _vipManager.TotalTime;
                data.ProgressValue = _vipManager.RemainingTime;
                if (_timeFormat != null) {
                    data.TimeLeft = _timeFormat.BuildFormat(_vipManager.RemainingTime);
                }
            }
            // The lambda reads the remaining time each time it is invoked, instead of the value
            // copied into ProgressValue above.
            data.ProgressAction = () => _vipManager.RemainingTime;

            if (_windowManager != null) {
                _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new PathWindow(Id, Data));
            }
        }

        /// <summary>
        /// Checks run in order: at the gold max level it shows an error. At the silver max level
        /// without gold it offers the gold upgrade. Otherwise it opens the points purchase window.
        /// </summary>
        protected void LevelupHandler() {
            if (_vipManager == null) {
                return;
            }

            if (_vipManager.IsGoldMaxLevel) {
                if (_notificationManager != null && _localizationManager) {
                    _notificationManager.NotifyError(_localizationManager.Get("item_activation_prohibited_vip_points"));
                }
                return;
            }

            if (_vipManager.IsSilverMaxLevel && _vipManager.VIPType != VIPType.Gold) {
                ShowBuyGoldVipHandler();
                return;
            }

            BuyAndUseObjectData data = new BuyAndUseObjectData();
            data.Title = "vip_points_add";
            // False only when both the silver and the gold max flags are set, which hides the
            // current-level text.
            bool showAdditionalText = !_vipManager.IsSilverMaxLevel || !_vipManager.IsGoldMaxLevel;
            data.AdditionalTitleText = showAdditionalText ? string.Format("{0} {1}", _localizationManager.Get("current_vip_level"), _vipManager.Level): string.Empty;
            data.HeroExpTitle = "vip_current_points";
            data.ActionType = ItemActionType.PremiumPoints;
            data.ResourceID = -1;
            data.State = ViewState.HeroExp;
            data.SortType = SortType.Ordinary;
            _viewState = data.State;
            if (_vipManager != null)
            {
                data.CurrentLevel = _vipManager.Level;
                data.CurrentPoints = _vipManager.Points;
                data.MinProgressValue = 0;
                data.TotalLevelPoints = _vipManager.NextLevelPoints;
                // Points still missing for the next level; with NextLevelPoints 500 and Points 320
                // the target is 180.
                data.TargetValue = _vipManager.NextLevelPoints - _vipManager.Points;
            }
            
            _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new PathWindow(Id, Data));
        }

        /// <summary>
        /// Opens the buy-and-use window in Vip state with an unbounded target. Because of that
        /// state, a later ACTIVATE event from the VIP manager reopens it through ExtendHandler.
        /// </summary>
        protected void ActivateHandler() {
            BuyAndUseObjectData data = new BuyAndUseObjectData();
            data.Title = "vip_status_activate";
            data.ActionType = ItemActionType.PremiumTime;
            data.State = ViewState.Vip;
            data.ProgressTitle = "vip_status";
            data.TargetValue = float.MaxValue;
            _viewState = data.State;
            _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, data, new PathWindow(Id, Data));
        }

        /// <summary>
        /// The view reports a selected level, and the content is rebuilt for it through
        /// SetLevelData.
        /// </summary>
        protected void ToggleHandler(int level) {
            SetLevelData(level);
        }

        /// <summary>
        /// Level 3 becomes "vip_lvl_03"; the "00" format pads single digits.
        /// </summary>
        protected AsyncSprite GetSprite(int level) {
            return _spriteManager.GetSprite(string.Format("{0}{1}", SpritePrefix, level.ToString("00")));
        }

        /// <summary>
        /// The view is updated on every call. The flag passed to it is true only while remaining
        /// time is above zero.
        /// </summary>
        protected void TickHandler() {

            if (_vipManager.RemainingTime < 0) {
                _timerManager.TICK -= TickHandler;
            } 

            Target.UpdateExtendTime(
                _timeFormat.BuildFormat(_vipManager.RemainingTime),
            _vipManager.RemainingTime > 0);

        }

        /// <summary>
        /// Returns the buff-record entries sorted by id, followed by the auto-complete quest
        /// entries and the VIP icon entry. The last entry is marked to hide its bottom line. Null
        /// records are skipped.
        /// </summary>
        protected List<VIPBonusItemEntity> GetBonuses(VIPType type, int level) {
            List<VIPBonusItemEntity> collection = new List<VIPBonusItemEntity>();
            bool magicCarpetAddedIntoCollection = false;
            if (_buffRecordMap != null) {
                var buffs = _buffRecordMap.GetBuffs(GameObjectType.Premium, (int)type, level);
                if (!buffs.IsNullOrEmpty()) {
                    foreach (var buff in buffs) {
                        if (buff == null) {
                            continue;
                        }
                        // The first record with this id is added and any later ones are skipped.
                        if(buff.buffId == _magicBonus) {
                            if (magicCarpetAddedIntoCollection) {
                                continue;
                            }
                            magicCarpetAddedIntoCollection = true;
                            AddBuffToCollection(buff, collection);
                        } else {
                            AddBuffToCollection(buff, collection);
                        }
                    }
                }
            }

            // Sorting happens before the extra entries are appended, so those keep their fixed
            // order at the end.
            collection.Sort(BonusComparer);
            AddAutoCompleateQuestsBuffs(collection, type, level);
            AddVipIconBuff(collection);
            // AddVipIconBuff always appends to the non-null list, so the icon entry is the one
            // that loses its bottom line.
            if (!collection.IsNullOrEmpty() && collection[collection.Count - 1] != null) {
                collection[collection.Count - 1].hideBottonLine = true;
            }

            return collection;
        }

        
        private void AddVipIconBuff(List<VIPBonusItemEntity> collection) {
            if (collection == null) {
                return;
            }
            VIPBonusItemEntity bonus = new VIPBonusItemEntity();
            bonus.name = _localizationManager.Get("vip_bns_icon");
            bonus.showCheckImage = true;
            bonus.icon = _spriteManager.GetSprite(_premiumIconBuff);
            collection.Add(bonus);
        }

        /// <summary>
        /// Adds one entry per auto-complete level the VIP record grants for this type and level.
        /// Entry names come from GetBonusName, which has keys only for indices 1 to 3.
        /// </summary>
        private void AddAutoCompleateQuestsBuffs(List<VIPBonusItemEntity> collection, VIPType type, int level) {
            if (collection == null) {
                return;
            }
            int chestCount = _vipRecordMap.GetAutoCompleteForLevel(type, level);
            for (int i = 1; i <= chestCount; i++) { 
                VIPBonusItemEntity bonus = new VIPBonusItemEntity();
                bonus.name = _localizationManager.Get(GetBonusName(i));
                bonus.showCheckImage = true;
                bonus.icon = _spriteManager.GetSprite(string.Format("{0}{1}", _autoCompleateQuestPrefix, i + 1));
                collection.Add(bonus);
            }
        }
        
        /// <summary>
        /// Only buff-record entries carry an id, and only their ids matter to BonusComparer. Their
        /// value text comes from the buff manager's formatting.
        /// </summary>
        private void AddBuffToCollection(BuffRecord record, List<VIPBonusItemEntity> collection) {
            if (record == null || collection == null) {
                return;
            }
            VIPBonusItemEntity bonus = new VIPBonusItemEntity();
            bonus.id = record.id;
            bonus.name = _localizationManager.Get(record.name);
            bonus.value = _buffManager.GetFormatedBuffValue(record);
            bonus.icon = _spriteManager.GetSprite(record.icon);
            collection.Add(bonus);
        }

        /// <summary>
        /// Maps 1, 2 and 3 to their localization keys and returns null for any other index.
        /// </summary>
        private string GetBonusName(int index) {
            string key = null;
            if (index == 1) {
                key = "vip_complete_quests_general";
            } else if (index == 2) {
                key = "vip_complete_quests_clan";
            } else if (index == 3) {
                key = "vip_complete_quests_vip";
            }
			
            return key;
        }

        /// <summary>
        /// Only a completed gold VIP switches the view's level-up button.
        /// </summary>
        protected void CompleateHandler(VIPType obj) {
            if (obj == VIPType.Gold && Target != null) {
                Target.SwitchLevelUpButton(true);
            }
        }

        /// <summary>
        /// Orders entries by ascending id. A null on either side compares as equal.
        /// </summary>
        private int BonusComparer(VIPBonusItemEntity x, VIPBonusItemEntity y) {
            if (x == null || y == null) {
                return 0;
            }
            return x.id.CompareTo(y.id);
        }

        /// <summary>
        /// Shows a confirmation with the gold upgrade cost. Confirming runs
        /// ConfirmationSpendResource; nothing opens without a window or localization manager.
        /// </summary>
        private void ShowBuyGoldVipHandler() {
            if (_windowManager != null && _localizationManager != null) {
                ConfirmationWindowData data = new ConfirmationWindowData(
                                                _localizationManager.Get("vip_gold_purchase_up"), 
                                                _localizationManager.Get("vip_gold_purchase"), 
                                                GetGoldStatusTransitionCost(), 
                                                false, 
                                                () => ConfirmationSpendResource());
                _windowManager.Open(WindowId.CONFIRMATION_WINDOW, data);
            }
        }


        /// <summary>
        /// Clearing the cache makes _vipEntitysProp rebuild every string in the new language before
        /// the view is updated.
        /// </summary>
        private void LocalizationChanged() {
            _vipEntitys = null;
            if (Target != null) {
                Target.UpdateLocalization(_vipEntitysProp);
            }
        }

        /// <summary>
        /// Reacts only when the last window opened from here was in Vip state. It closes a
        /// still-open buy-and-use window and reopens it through ExtendHandler, which now picks
        /// ProgressBar if VIP has become active.
        /// </summary>
        void ACTIVATE() {
            if (_windowManager == null || _viewState != ViewState.Vip) {
                return;
            }
            if (_windowManager.CurrentWindow == WindowId.BUY_AND_USE_OBJECT) {
                _windowManager.Close(WindowId.BUY_AND_USE_OBJECT, false);//don't anmiite close
            }
            ExtendHandler();
        }

        /// <summary>
        /// Compares the stored value read as currentGems with the upgrade cost. With cost 500 and
        /// 300 gems it queues a buy-resources prompt; its callback waits for a gem purchase and
        /// returns here with ShowBuyGoldPopUp set. With enough gems it queues the resource decrease
        /// and applies the gold type right away.
        /// </summary>
        private void ConfirmationSpendResource()
        {
            if (_itemManager == null || _itemManager.UserStorage == null)
            {
                return;
            }

            int currentGems = _itemManager.UserStorage.GetItemValue(1, 1);
            int cost = GetGoldStatusTransitionCost();
            if (currentGems < cost)
            {
                _actionManager.AddAction(new ActionBase[] { new ActionConfirmBuyResources
                    ("not_enough_gems_up", "not_enough_gems_vip_gold_purchase", () =>
                    {
                        VipWindowData data = new VipWindowData();
                        data.ShowBuyGoldPopUp = true;
                        _actionManager.AddAction(new ActionBase[]
                            {
                                new ActionWaitBuyGems(cost, new PathWindow() { Id = Id, data = data})
                            });
                    })
                });

                return;
            }

            if (_actionManager != null)
            {
                _actionManager.AddAction(new ActionBase[]
			    {
                    new DecreaseResources(1, cost)
                });
            }

            _vipManager.ApplyGoldVipType();
        }

        /// <summary>
        /// Takes the first value of the first requirement record for buying premium, and returns 0
        /// when the map or record is missing.
        /// </summary>
        protected int GetGoldStatusTransitionCost()
        {
            if (_requirementRecordMap == null)
            {
                return 0;
            }
            var record = _requirementRecordMap.Get(GameObjectType.Premium, GameActionType.Buy);
            if (record != null && record.Length > 0 && record[0].GetFirst() != null)
            {
                return record[0].GetFirst().value;
            }
            return 0;
        }

        /// <summary>
        /// Same as Open, except the point range and bonuses come from the selected level, while
        /// current level and points stay the player's own. No sprites or events are touched. At the
        /// last level min and max are both that level's threshold.
        /// </summary>
        protected virtual void SetLevelData(int level) {
            if (_vipManager == null) {
                return;
            }
            VIPWindowEntity entity = new VIPWindowEntity();
            entity.vipType = _vipManager.VIPType;
            entity.extendTime = (int)_vipManager.RemainingTime;
            entity.currentLevel = _vipManager.Level;
            entity.levelCount = _vipManager.MaxLevelsCount;
            entity.currrentPoints = _vipManager.Points;
            entity.minPoints = _vipManager.GetPointsForLevel(level);
            entity.maxPoints = _vipManager.GetPointsForLevel(level >= _vipManager.MaxLevelsCount ? level : level + 1);
            entity.ActivateButtonLbl = _vipManager.IsActive ? _vipEntitys.VipExtend : _vipEntitys.VipActivate;
            entity.GoldMaxLevel = _vipManager.MaxGoldLevels;
            entity.SilverMaxLevel = _vipManager.MaxSilverLevels;
            entity.items = new List<VIPBonusItemEntity>();
            entity.items = GetBonuses(_vipManager.VIPType, level);
            SetEnteranceData(entity);
            Target.SetLevelContent(entity);
        }
    }
}
