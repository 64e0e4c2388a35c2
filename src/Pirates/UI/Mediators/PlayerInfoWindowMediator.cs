/*
 * Presents another player's profile window: player details and statistics, the hero with its
 * equipped items, and a conversation tab. Data comes from UserProfileManager.GetById(UserId),
 * wrapped in PlayerInfoWindowModel. UpdateData then pushes it into the view through SetPlayerData
 * and SetHeroData, and it runs on ShowStart and again whenever UserProfileReceived reports the
 * same user. PlayerInfoWindowData supplies the user id and the tab to open. The mediator owns a
 * PlayerInfoDialogMediator bound to the view's dialog panel, injects it, and starts or stops it as
 * tabs change. Item clicks open the item description window, and the coordinates button queues a
 * map jump.
 */
using System.Collections.Generic;
using System.Linq;

using Core;
using Injection;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Model;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using UI.Windows;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public sealed class PlayerInfoWindowMediator
        : LocalizedWindowMediator<PlayerInfoWindowView>
    {
        #region Inject

        [Inject]
        private IInject _inject;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private HeroSlotsRecordMap _heroSlotsRecordMap;
        [Inject]
        private HeroManager _heroManager;
        [Inject]
        private HeroInventoryManager _heroInventoryManager;
        [Inject]
        private ColorLevelItemConfigurator _colorLevelItemConfigurator;
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private UserProfileManager _userProfileManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private GerbManager _gerbManager;
        [Inject]
        private MapWorldManager _mapWorldManager;
        [Inject]
        private UnitRecordMap _unitRecordMap;
        [Inject]
        private ActionManager _actionManager;

        #endregion

        /// <summary>
        /// Null when the window was opened with data of another type, which the Tab and UserId
        /// getters check for.
        /// </summary>
        public PlayerInfoWindowData WindowData { get { return Data as PlayerInfoWindowData; } }

        /// <summary>
        /// Returns -1 and logs when WindowData is missing; otherwise the enum value is cast to the
        /// int index the tab bar uses.
        /// </summary>
        public int Tab
        {
            get
            {
                if (null == WindowData)
                {
                    MVC.Log.Exception(new System.NullReferenceException("WindowData == null"));

                    return -1;
                }

                return (int)WindowData.Tab;
            }
        }

        /// <summary>
        /// Same fallback as Tab: -1 with a logged exception when there is no PlayerInfoWindowData.
        /// </summary>
        public int UserId
        {
            get
            {
                if (null == WindowData)
                {
                    MVC.Log.Exception(new System.NullReferenceException("WindowData == null"));

                    return -1;
                }

                return WindowData.UserId;
            }
        }

        /// <summary>
        /// Last selected tab index, used to detect leaving the Dialogs tab.
        /// </summary>
        private int _previousIndex;

        private PlayerInfoDialogMediator _dialogMediator;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Created and bound before injection; its Mediate needs only the view, and the
            // injected services are first used when a tab change calls ShowStart.
            _dialogMediator = new PlayerInfoDialogMediator();
            _dialogMediator.Mediate(Target.DialogView);

            _inject.Inject(_dialogMediator);

            // Tab changes are tracked from Mediate to UnMediate, not just while shown, so the
            // dialog mediator follows the bar for the whole binding.
            Target.TabBar.TabChangedEvent += TabBarOnTabChangedEvent;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            _dialogMediator.UnMediate();

            Target.TabBar.TabChangedEvent -= TabBarOnTabChangedEvent;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // The starting tab comes from the window data, which OnSlotItemClick may have
            // rewritten to Hero.
            Target.TabBar.SelectedTabIndex = Tab;

            Target.ItemClick += OnSlotItemClick;
            Target.ItemInfoClick += OnSlotItemInfoClick;
            Target.ON_COORDINATES_CLICK += TargetOnOnCoordinatesClick;

            // The profile may arrive after the window opens, so the first UpdateData draws
            // whatever GetById returns now and this handler redraws later.
            _userProfileManager.UserProfileReceived += OnUserProfileReceived;

            UpdateData();
        }

        public override void HideStart()
        {
            base.HideStart();

            Target.ItemClick -= OnSlotItemClick;
            Target.ItemInfoClick -= OnSlotItemInfoClick;
            Target.ON_COORDINATES_CLICK -= TargetOnOnCoordinatesClick;

            _userProfileManager.UserProfileReceived -= OnUserProfileReceived;
        }

        /// <summary>
        /// Showing the new tab runs before hiding the previous one. Reselecting Dialog starts the
        /// dialog again and does not hide it, so it keeps its ADD_MESSAGE subscription.
        /// </summary>
        private void TabBarOnTabChangedEvent(int index)
        {
            // UserId is pushed before ShowStart because the dialog mediator uses it to find the
            // dialog id and placeholder talker.
            if (index == (int)PlayerInfoTab.Dialogs)
            {
                _dialogMediator.UserId = UserId;
                _dialogMediator.ShowStart();
            }

            // HideStart runs only on a move away from Dialogs, so switching between other tabs
            // leaves the dialog mediator untouched.
            if (_previousIndex == (int)PlayerInfoTab.Dialogs && index != (int)PlayerInfoTab.Dialogs)
            {
                _dialogMediator.HideStart();
            }

            _previousIndex = index;
           
        }

        /// <summary>
        /// Profile updates for other users are ignored.
        /// </summary>
        private void OnUserProfileReceived(int userId)
        {
            if (userId.Equals(UserId))
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Both sections are rebuilt from one snapshot of the profile so player and hero data stay
        /// consistent.
        /// </summary>
        private void UpdateData()
        {
            PlayerInfoWindowModel data = new PlayerInfoWindowModel(
                _userProfileManager.GetById(UserId));

            UpdatePlayerData(data.User, data.Stats);
            UpdateHeroData(data.Hero, data.HeroItems);
        }

        /// <summary>
        /// Besides opening the description window, this records Hero as the window's tab, so a
        /// later ShowStart for the same window data selects the Hero tab again.
        /// </summary>
        private void OnSlotItemClick(HeroSlotEntity item)
        {
            // InventoryId -1 marks the empty placeholder slots built in GetSlotData; clicking them
            // does nothing.
            if (item.InventoryId == -1)
            {
                return;
            }

            (Data as PlayerInfoWindowData).Tab = PlayerInfoTab.Hero;

            // A fresh model is taken so the description window receives the hero and items as they
            // are now.
            PlayerInfoWindowModel data = new PlayerInfoWindowModel(
                _userProfileManager.GetById(UserId));

            _windowManager.Open(true, WindowId.ANOTHER_DESCRIPTION_THING,
                new AnotherDescriptionThingWindowData(item, data.Hero, data.HeroItems));
        }

        /// <summary>
        /// Same as OnSlotItemClick but leaves the stored tab unchanged.
        /// </summary>
        private void OnSlotItemInfoClick(HeroSlotEntity item)
        {
            if (item.InventoryId == -1)
            {
                return;
            }

            PlayerInfoWindowModel data = new PlayerInfoWindowModel(
                _userProfileManager.GetById(UserId));

            _windowManager.Open(true, WindowId.ANOTHER_DESCRIPTION_THING,
                new AnotherDescriptionThingWindowData(item, data.Hero, data.HeroItems));
        }

        private void TargetOnOnCoordinatesClick()
        {
            var user = _userProfileManager.GetById(UserId);

            // Without a loaded profile or a known sector there is nowhere to go, so the click is
            // ignored.
            if (null == user || null == user.user.sectorInfo)
            {
                return;
            }

            _actionManager.AddAction(
                new ActionGotoMapCoordinates(
                    user.user.sectorInfo.id,
                    user.user.sectorInfo.coords)
            );
        }

        #region User

        /// <summary>
        /// Builds the key/value map that PlayerInfoWindowView matches against its fields' keys. A
        /// null value hides a field, while a key absent from the map shows it with empty text.
        /// </summary>
        private void UpdatePlayerData(Net.Summary.UserSummary user, Net.Summary.UserStatsSummary stats)
        {

            var data = new Dictionary<string, object>();

            data.Add("power", user.rating.ToString());
            // Both keys start as null so the coordinates and sector fields are hidden for players
            // without sector info.
            data.Add("coordinates", null);
            data.Add("acrh", null);

            if (user.sectorInfo != null)
            {
                // Dictionary.Add throws on an existing key, so the placeholder is removed before
                // the real value is added.
                data.Remove("coordinates");

                // With x 12 and y 34 this gives the localized x label, ":12 ", the localized y
                // label and ":34".
                data.Add(
                    "coordinates",
                    string.Format("{0}:{1} {2}:{3}", _localizationManager.Get("х"), user.sectorInfo.coords.x, _localizationManager.Get("y"), user.sectorInfo.coords.y));

                data.Remove("acrh");

                data.Add("acrh", _mapWorldManager.GetNameByServerId(user.sectorInfo.id));
            }

            // 1. VIP Status
            var vipState = (user.premiumId != 0) ? "active" : "inactive";
            // Any nonzero premiumId counts as active; the localized word for the state is shown.
            data.Add("vip_status", _localizationManager.Get(vipState));

            // 2. Clan
            var clanName = (user.clanInfo != null) ? user.clanInfo.name : _localizationManager.Get("no");
            // Players without a clan show the localized "no" text.
            data.Add(UIText.Clan, clanName);

            var avatar = _spriteManager.GetSprite(user.icon);
            // The statistics are added into the same map, so their keys are not repeated here.
            GenerateStatistics(stats, data);

            // No clan means no gerb; the null is passed on to the gerb view.
            GerbEntity gerb = null != user.clanInfo 
                ? _gerbManager.GetGerb(user.clanInfo.icon) 
                : null;

            Target.SetPlayerData(user.name, avatar, gerb, data);
        }

        #endregion

        #region Hero

        private void UpdateHeroData(Net.Summary.HeroSummary hero, Net.Summary.HeroItemsSummary heroItems)
        {
            AsyncSprite avatar = null;

            // The hero picture stays null when either the unit record or its record for the hero's
            // level is missing.
            UnitRecord unit = _unitRecordMap.GetById(hero.unitId);
            if (unit != null)
            {
                UnitLevelRecord unitLevel = unit.GetLevelInfo(hero.level);
                if (unitLevel != null)
                {
                    avatar = _spriteManager.GetSprite(unitLevel.prefabShop);
                }
            }

            ExperienceInfo experience = new ExperienceInfo();
            experience.Level = hero.level;
            experience.CurrentPoint = hero.experience;

            // Level thresholds are clamped to the unit's max level. For example, if level 5 needs
            // 1000 and level 6 needs 1500 and the hero has 1200, the view shows 200 of 500, a bar
            // at 0.4.
            experience.MinLevelPoint = _heroManager.GetMaxHeroExperience(Mathf.Min(hero.level, _heroManager.Unit.MaxLevel));
            experience.MaxLevelPoint = _heroManager.GetMaxHeroExperience(Mathf.Min(hero.level + 1, _heroManager.Unit.MaxLevel));
            // At the max level both thresholds are equal; zeroing the minimum when the hero sits
            // exactly on the upper threshold makes the bar full instead of 0 of 0.
            if (experience.CurrentPoint == experience.MaxLevelPoint)
                experience.MinLevelPoint = 0;

            int? nextLevel = hero.level + 1;
            // With a max level of 10, a level 9 or 10 hero gets no next level, which the view
            // shows as the maximum state.
            if (hero.level + 1 >= _heroManager.Unit.MaxLevel)
            {
                nextLevel = null;
            }

            string maximumName = _localizationManager.Get("maximum");

            Target.SetHeroData(
                hero.name,
                hero.level,
                nextLevel,
                avatar,
                experience,
                GetSlotData(heroItems),
                maximumName);
        }

        private HeroSlotEntity[] GetSlotData(HeroItemsSummary heroItems)
        {
            List<HeroSlotEntity> result = new List<HeroSlotEntity>();

            // Every configured slot yields one entry, in record order, unless its item is missing
            // from the item list.
            foreach (Common.Data.IdType eachSlot in _heroSlotsRecordMap.Collection)
            {
                SlotObjectId slot = heroItems.slots.FirstOrDefault(temp => temp.slot.Equals(eachSlot.id));
                if (slot == null)
                {
                    // Empty slots get a placeholder with the slot's default image, the level -1
                    // background, and -1 ids; the -1 InventoryId makes the click handlers ignore
                    // them.
                    result.Add(
                        new HeroSlotEntity
                        {
                            SlotId = eachSlot.id,
                            Type = eachSlot.type,
                            IconSprite =
                                _spriteManager.GetSprite(
                                    _heroInventoryManager.GetSlotImage(eachSlot.id)),
                            BackgroundSprite = _colorLevelItemConfigurator.GetInfo(-1).sprite,
                            ShineColor = _colorLevelItemConfigurator.GetInfo(-1).color,
                            ShineEnable = false,
                            HeroSetId = -1,
                            ObjectId = -1,
                            InventoryId = -1,
                            Enabled = false
                        });
                    continue;
                }

                Common.Data.IdLevelObjectId idLevelObjectId = heroItems.items.FirstOrDefault(temp => temp.objectId.Equals(slot.objectId));
                // A slot that names an object absent from the item list is left out of the result,
                // so the array can be shorter than the slot collection.
                if (idLevelObjectId == null)
                {
                    continue;
                }

                ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(idLevelObjectId.id, idLevelObjectId.level);

                string icon = itemRecord.icon;
                int level = itemRecord.level;

                int objectId = slot.objectId;
                int inventoryId = itemRecord.id;
                int heroSetId = itemRecord.heroSetId;

                // An item level of -1 draws the item disabled and without shine, the same as an
                // empty slot.
                result.Add(new HeroSlotEntity
                {
                    SlotId = slot.slot,
                    Type = eachSlot.type,
                    IconSprite = _spriteManager.GetSprite(icon),
                    BackgroundSprite = _colorLevelItemConfigurator.GetInfo(level).sprite,
                    ShineColor = _colorLevelItemConfigurator.GetInfo(level).color,
                    ShineEnable = level != -1,
                    HeroSetId = heroSetId,
                    ObjectId = objectId,
                    InventoryId = inventoryId,
                    Enabled = !(level == -1)
                });
            }

            return result.ToArray();
        }

        #endregion

        /// <summary>
        /// Keys match the PlayerInfoField keys in the view, so their order here does not matter.
        /// The battle total is wins plus losses; for example 12 won and 3 lost shows 15.
        /// </summary>
        private void GenerateStatistics(UserStatsSummary stats, Dictionary<string, object> data)
        {
            data.Add("characteristics_general_1", _timeFormat.BuildFormat(stats.lastLogin));
            data.Add("characteristics_general_2", _timeFormat.BuildFormat(stats.totalTime));
            data.Add("characteristics_general_3", stats.maxRating);

            data.Add("characteristics_battle_1", stats.battlesWon + stats.battlesLost);
            data.Add("characteristics_battle_2", stats.battlesWon);
            data.Add("characteristics_battle_3", stats.battlesLost);

            data.Add("characteristics_troops_1", stats.troopsCreated);
            data.Add("characteristics_troops_2", stats.troopsTreated);
            data.Add("characteristics_troops_5", stats.troopsRevieved);
            data.Add("characteristics_troops_3", stats.troopsLost);
            data.Add("characteristics_troops_4", stats.troopsKilled);

            data.Add("characteristics_resources_1", stats.resourcesCollected);
            data.Add("characteristics_resources_2", stats.resourcesMined);
            data.Add("characteristics_resources_3", stats.resourcesLooted);
            data.Add("characteristics_resources_4", stats.resourcesMarchesSent);
            data.Add("characteristics_resources_5", stats.resourcesMarchesReceived);
        }
    }
}
