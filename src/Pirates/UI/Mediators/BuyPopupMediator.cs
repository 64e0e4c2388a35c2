/*
 * Runs the buy popup, where the player either applies an item they already own or, when they own
 * none, buys one through the gem store. Mediate subscribes to the view's apply and buy events, and
 * UnMediate removes them. ShowStart reads a BuyPopupEntity from Data and picks an owned or shop
 * item that matches the entity's target action. It then fills description, count, icon, cost and
 * container flags into the entity and passes it to the view's SetData. Apply runs the entity's
 * completion hook, uses the selected item and closes; buy queues a gem store action that later
 * buys and applies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Locations;
using MVC;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Records.Initialization;
using UnityEngine;
using Utilities;


namespace Pirates.UI.Mediators
{
    public class BuyPopupMediator : BaseWindowMediator<BuyPopupView>
    {
        #region Requari
        [Injection.Inject]
        private global::Records.ItemsMap _itemsMap;

        [Injection.Inject]
        private ItemManager _itemManager;

        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Injection.Inject]
        private ISpriteManager _spriteManager;

        [Injection.Inject]
        private ThingsManager _thingsManager;
        
        [Injection.Inject]
        private global::Managers.ActionManager _actionManager;

        [Injection.Inject]
        private PlayerProfile _playerProfile;
        #endregion

        /// <summary>
        /// Item chosen in ShowStart. Price, OnBuyHandler and ApplyItem all read it later, so it
        /// must be set before either button fires.
        /// </summary>
        private ItemLevelCount _itemLevelCount;

        /// <summary>
        /// Gem cost of the chosen item, read from the Buy requirement for its id and level. The
        /// first entry's value is used; 0 is returned when no item was chosen or no requirement
        /// exists.
        /// </summary>
        private int Price
        {
            get
            {
                if(_itemLevelCount == null)
                {
                    Log.Exception(new NullReferenceException());
                    return 0;
                }

                var req = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy, _itemLevelCount.id,
                    _itemLevelCount.level, false);


                if(req != null && req.GetFirst() != null)
                {
                    return req.GetFirst().value;
                }

                return 0;
            }
        }

        private BuyPopupEntity _data;

        public BuyPopupMediator()
        {
        }

        public override void Mediate( object value )
        {
            Target = (value as BuyPopupView);

            if(Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.OnApply += OnApplyHandler;
            Target.OnBuy += OnBuyHandler;

            base.Mediate(value);
        }

        public override void UnMediate()
        {
            if(Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.OnApply -= OnApplyHandler;
            Target.OnBuy -= OnBuyHandler;

            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            if(Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            _data = (Data as BuyPopupEntity);
            if(_data == null)
            {
                Log.Exception(new NullReferenceException("Data == null"));
                return;
            }
            
            // Owned and shop items are both fetched up front for the entity's target action and
            // extra parameter. The shop list only matters if the owned total ends up zero.
            List<ItemLevelCount> itemLevelCounts = _thingsManager.GetUserItemsByActionType(_data.TargetAction, _data.AdditionParam, null);
            List<ItemLevelCount> shopItems = _thingsManager.GetShopItemsByActionType(_data.TargetAction, _data.AdditionParam, null);

            int count = 0;
            ItemRecord itemRecord = null;

            if(itemLevelCounts != null && itemLevelCounts.Count > 0)
            {
                // Null entries are skipped when totalling, so owned entries with counts 2 and 3
                // give a count of 5.
                IEnumerable<int> counts = itemLevelCounts.Where(i => i != null).Select(i => i.count);
                if(counts != null)
                {
                    count = counts.ToArray().Sum();
                }

                _itemLevelCount = itemLevelCounts.FirstOrDefault();

                if(_itemLevelCount != null)
                {
                    itemRecord = _itemsMap.GetItemByIdAndLevel(_itemLevelCount.id, _itemLevelCount.level);
                }
            }

            // With nothing owned, the first shop item replaces the selection, so Price and the buy
            // path refer to a purchasable item.
            if( count == 0 && shopItems != null )
            {
                _itemLevelCount = shopItems.FirstOrDefault();

                if( _itemLevelCount != null )
                {
                    itemRecord = _itemsMap.GetItemByIdAndLevel(_itemLevelCount.id, _itemLevelCount.level);
                }
            }

            // Without an item record the popup cannot be filled, so it closes instead of showing.
            if(itemRecord == null)
            {
                Log.Exception(new System.NullReferenceException("itemRecord == null"));

                Close(false);

                return;
            }

            _data.DescriptionText = _localizationManager.Get(itemRecord.description);
            _data.CountText = TextsUtilites.GetCountableText(count);
            _data.Icon = _spriteManager.GetSprite(itemRecord.icon);
            // Price is read here, after the selection above, so it reflects the item that was
            // finally chosen.
            _data.CostValue = Price;
            // Exactly one of the two containers is enabled: a count of 5 shows apply, and a count
            // of 0 shows buy.
            _data.ApplyContainerEnable = count > 0;
            _data.BuyContainerEnable = count <= 0;

            _data.NominalText = _thingsManager.GetNominalDescription(itemRecord);
            
            Target.SetData(_data);
        }

        public override void HideStart()
        {
            base.HideStart();

            if(Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.Dispose();
        }

        private void OnApplyHandler()
        {
            ApplyItem();
        }

        private void OnBuyHandler()
        {
            if (_itemLevelCount == null)
            {
                Log.Exception(new NullReferenceException("_itemLevelCount is null"));
            }

            var path = _data == null ? null : _data.PathWindow;

            // Buying goes through a queued gem store action that receives the item, its current
            // price, the window path and two callbacks. The first callback queues the purchase and
            // then applies the item; the second forwards to the entity's OnBuyGemsStart hook.
            _actionManager.AddAction(new Pirates.Managers.Actions.ActionShowGemStore(_itemLevelCount, Price, () =>
            {
                // The lambda reads _itemLevelCount when it runs, not when the button was pressed.
                // The window Id is passed as an int.
                _actionManager.AddAction(new Pirates.Managers.Actions.ActionBuyItem(_itemLevelCount.id, _itemLevelCount.level, (int)Id));

                ApplyItem();
            },
                () => 
                {
                    if(_data != null)
                    {
                        if (_data.OnBuyGemsStart != null) _data.OnBuyGemsStart();
                    }
                }, path));
        }

        private void ApplyItem()
        {
            // The entity's completion callback runs before the item is used and before the popup
            // closes.
            if(_data != null)
            {
                if (_data.OnComplete != null) _data.OnComplete();
            }

            if( _itemLevelCount != null )
            {
                _thingsManager.UseItem(new Item()
                {
                    ID = _itemLevelCount.id,
                    Level = _itemLevelCount.level
                });
            }

            // Close(false) ends the popup on every path, including when no item was selected.
            Close(false);
        }
    }
}
