/*
 * Mediates the hero name and avatar window by wiring the view's select, apply, buy and rename
 * events to handlers. It builds a list of hero unit records once per mediation and rebuilds the
 * whole window entity whenever the window shows or the hero's unit id changes. Most values come
 * from computed properties that query the managers again on each read, so only the hero list is
 * held in a field. Applying spends an item through a server request and a local UseItem. Buying
 * queues an action whose callback buys, requests and uses the item, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Records.Initialization;
using Common;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using UnityEngine;
using Injection;
using Records;
using Types;
using Net;
using Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Utilities;
using MVC;

namespace Pirates.UI.Mediators
{
    public class HeroChangeNameAndAvatarMediator : BaseWindowMediator<HeroChangeNameAndAvatarView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ThingsManager _thingsManager;
        [Inject]
        private ItemsMap _itemsMap;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private RequirementRecordMap _requirementRecordMap;
        [Inject]
        private ServerRequest _serverRequest;
        [Inject]
        private ActionManager _actionManager;
        [Inject]
        private INotificationManager _notificationManager;
        [Inject]
        private HeroManager _heroManager;
        [Inject]
        private UnitRecordMap _unitRecordMap;
        /// <summary>
        /// Hero unit records in the order of the unit record map. Mediate fills it, and HeroAvatars
        /// and SelectedIndex read it, so list positions are the item indexes shown in the view.
        /// </summary>
        private List<UnitRecord> _heroes = new List<UnitRecord>();

        public HeroChangeNameAndAvatarMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.OnClickSelectAvatar += OnClickSelectAvatar;
            Target.OnClickApplyAvatar += OnClickApplyAvatar;
            Target.OnClickBuyAvatar += OnClickBuyAvatar;
            Target.OnClickChangeName += OnChangeNameClick;
            
            RegisterAvatars();
        }

        public override void UnMediate()
        {
            Target.OnClickSelectAvatar -= OnClickSelectAvatar;
            Target.OnClickApplyAvatar -= OnClickApplyAvatar;
            Target.OnClickBuyAvatar -= OnClickBuyAvatar;
            Target.OnClickChangeName -= OnChangeNameClick;

            _heroes.Clear();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            
            // These are subscribed only while the window is visible: a unit id change rebuilds all
            // data, and a name change updates just the name field. HideStart removes both.
            _heroManager.OnChangeUnitId += UpdateData;
            _heroManager.OnChangeName += OnChangeName;

            UpdateData();
        }

        public override void HideStart()
        {
            base.HideStart();
            
            _heroManager.OnChangeUnitId -= UpdateData;
            _heroManager.OnChangeName -= OnChangeName;
            
            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            // Dispose on this view only resets its stored selection to 0.
            Target.Dispose();
        }
        
        private void RegisterAvatars()
        {
            _heroes.Clear();
            // Keeps only records flagged IsHero. Clearing first avoids duplicates if this runs
            // again.
            foreach (var u in _unitRecordMap.Collection)
            {
                if (u.IsHero)
                {
                    _heroes.Add(u);
                }
            }
        }

        private void OnChangeName()
        {
            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            Target.HeroName = _heroManager.Name;
        }

        private void OnChangeNameClick(string name)
        {
            // The name argument is not used; renaming is handed to the change-name window.
            _windowManager.Open(WindowId.CHANGE_NAME, WindowsData.ChangeNameWindowData.ChangeHeroName);
        }

        private void UpdateData()
        {
            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            
            Target.SetData(GetData());
        }

        /// <summary>
        /// Every property read here goes back to the managers, so Item and UserItems are each
        /// queried several times while one entity is built.
        /// </summary>
        private HeroChangeAvatarEntity GetData()
        {
            return new HeroChangeAvatarEntity
            {
                Title = _localizationManager.Get("hero_avatar_name"),
                HeroAvatarIcon = HeroAvatarIcon,
                AvaibleText = _localizationManager.Get(UIText.Available),
                NotAvaible = _localizationManager.Get("not_available"),
                ApplyText = _localizationManager.Get(UIText.Apply),
                BuyAndUse = _localizationManager.Get(UIText.BuyAndUse),
                ChangeText = _localizationManager.Get("change"),
                EditText = _localizationManager.Get(UIText.Edit),
                CrystallCost = CrystallCost,
                AvaibleQuantity = AvaibleQuantity,
                ItemDescription = ItemDescription,
                ItemIcon = ItemIcon,
                SelectedIndex = SelectedIndex,
                HeroName = _heroManager.Name,
                HeroAvatars = HeroAvatars,
                CurrentAvatarID = _heroManager.Unit.id,
            };
        }

        private List<HeroChangeAvatarItemEntity> HeroAvatars
        {
            get
            {
                // i mirrors the position in _heroes. Example: heroes with ids 5, 7 and 9 while
                // UnitId is 7 give indexes 0, 1 and 2, with only the second marked Selected; each
                // image comes from the record's level info at the hero's current level.
                var i = 0;
                var res = new List<HeroChangeAvatarItemEntity>();
                foreach (var u in _heroes)
                {
                    res.Add(new HeroChangeAvatarItemEntity()
                    {
                        Id = u.id,
                        Index = i,
                        Selected = u.id == _heroManager.UnitId,
                        Image = _spriteManager.GetSprite(u.GetLevelInfo(_heroManager.Level).prefabInfo)
                    });
                    i++;
                }
                return res;
            }
        }
        
        private List<ItemLevelCount> UserItems
        {
            get { return _thingsManager.GetUserItemsByActionType(ItemActionType.ChangeHeroImage); }
        }

        private List<ItemLevelCount> ShopItems
        {
            get { return _thingsManager.GetShopItemsByActionType(ItemActionType.ChangeHeroImage); }
        }

        private ItemLevelCount Item
        {
            get
            {
                // Owned items take precedence. If none is owned, the first shop item is wrapped
                // with count 1, and null comes back when neither exists. Each read re-queries the
                // things manager.
                var res = UserItems.FirstOrDefault();
                if (res == null)
                {
                    var item = ShopItems.FirstOrDefault();
                    if (item != null)
                    {
                        res = new ItemLevelCount(item.id, item.level, 1);
                    }
                }
                return res;
            }
        }

        private ItemRecord ItemRecord
        {
            get
            {
                ItemRecord res = null;
                var item = Item;
                if (item != null)
                {
                    res = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                }
                return res;
            }
        }

        private int AvaibleQuantity
        {
            get
            {
                // Sums owned counts and skips null entries; for example, owned counts 2 and 3 give
                // 5. A result of 0 makes the view show the buy button instead of apply.
                if (UserItems != null)
                    return UserItems.Where(i => i != null).Select(i => i.count).ToArray().Sum();

                return 0;
            }
        }

        private int CrystallCost
        {
            get
            {
                // Prices the first shop item. The temporary ItemRecord only carries id and level,
                // the two fields GetPrice reads. With no shop item the cost is 0.
                var item = ShopItems.FirstOrDefault();
                if (item != null)
                {
                    return GetPrice(new ItemRecord
                    {
                        id = item.id,
                        level = item.level
                    });
                }
                return 0;
            }
        }

        private AsyncSprite ItemIcon
        {
            get
            {
                var item = ItemRecord;
                return item == null ? null : _spriteManager.GetSprite(item.icon);
            }
        }

        private string ItemDescription
        {
            get
            {
                var item = ItemRecord;
                return item == null ? string.Empty : _localizationManager.Get(item.description);
            }
        }

        private AsyncSprite HeroAvatarIcon
        {
            get { return _spriteManager.GetSprite(_heroManager.Image); }
        }

        private int SelectedIndex
        {
            get
            {
                // Position of the hero's current unit in _heroes, or -1 from IndexOf when it is
                // not in the list.
                return _heroes.IndexOf(_heroManager.Unit);
            }
        }

        private int GetPrice(ItemRecord record)
        {
            // Looks up the requirement to buy this item id and level and returns the first entry's
            // value. A missing requirement or an empty first entry gives 0.
            var requirement = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, record.id, record.level, false);
            if (requirement != null && requirement.GetFirst() != null)
            {
                return requirement.GetFirst().value;
            }
            return 0;
        }

        private void OnClickSelectAvatar(int value)
        {
            // value is a unit id from the item view. The preview uses the record's shop prefab at
            // the hero's current level; when the record or that level is missing, the empty path
            // is passed to the sprite manager.
            var path = string.Empty;
            var record = _unitRecordMap.GetById(value);
            if (record != null)
            {
                var level = record.GetLevelInfo(_heroManager.Level);
                if (level != null)
                {
                    path = level.prefabShop;
                }
            }
            Target.HeroAvatarIcon = _spriteManager.GetSprite(path);
        }
        
        private void OnClickApplyAvatar(int value)
        {
            // Choosing the avatar already in use is rejected with an error before any item is
            // touched.
            if (_heroManager.Unit.id == value)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_change_avatar"));
                return;
            }

            // Without any owned or shop item the click is silently ignored. Otherwise one unit is
            // sent with the server request and then consumed locally.
            if (Item == null) return;
            _serverRequest.heroChangeUnit(new ItemLevelCount
            {
                id = Item.id,
                level = Item.level,
                count = 1
            }, value);
            _thingsManager.UseItem(new Pirates.Managers.Item { ID = Item.id, Level = Item.level });
        }

        private void OnClickBuyAvatar(int value)
        {
            if (_heroManager.Unit.id == value)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_change_avatar"));
                return;
            }
            
            if (Item == null) return;
            ChangeHeroImage(value, Item);
        }
        
        private void ChangeHeroImage(int value, ItemLevelCount item)
        {
            // The purchase goes through the action manager, with OnChangeAvatarSuccess passed as
            // the callback together with the chosen unit id.
            _actionManager.AddAction(new ActionChangeAvatar(item.id, item.level, 1, value,OnChangeAvatarSuccess));
        }

        private void OnChangeAvatarSuccess(int value)
        {
            // Item is re-read on every access, so after BuyItem the later calls see whatever the
            // things manager then reports, owned item first.
            _thingsManager.BuyItem(Item.id, Item.level, 1);
            _serverRequest.heroChangeUnit(Item, value);
            _thingsManager.UseItem(new Pirates.Managers.Item { ID = Item.id, Level = Item.level });
        }

    }
}
