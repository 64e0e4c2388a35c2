/*
 * Renders the clan shop window and acts as the IStore data source for its DynamicList. Mediators
 * push a ClanShopWindowEntity through SetContent, merge later changes with UpdateCount or
 * RemoveItem, and set the points label with UpdateItemPoints. Each of the first three paths
 * flattens the entity into _collection, a list of category-header and item rows. The list then
 * calls ChildCount and GetItem, and GetItem fills a pooled ShopClanCategoryView or
 * ShopClanItemView for each row and forwards item BUY clicks to this view's own BUY event.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using DG.Tweening;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
    public class ClanShopWindowView : BaseWindowView, IStore
    {
        [SerializeField]
        private Text _loyaltyTitleText;
        [SerializeField]
        private Image _resourceIconImage;
        [SerializeField]
        private Text _loyaltyText;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private DynamicList _dynamicList;
        /// <summary>
        /// Model behind _collection; UpdateCount and RemoveItem dereference it, so SetContent must
        /// have run first.
        /// </summary>
        private ClanShopWindowEntity _entity;
        private int _itemQuantity;
        private OneListener _infoListener = new OneListener();
        /// <summary>
        /// Fed by each pooled item view's BUY through BuyHandler and exposed as BUY for the
        /// mediator.
        /// </summary>
        private OneListener<ItemLevelCount> _buyListener = new OneListener<ItemLevelCount>();

        public event Action INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }

        public event Action<ItemLevelCount> BUY
        {
            add
            {
                _buyListener.Add(value);
            }
            remove
            {
                _buyListener.Remove(value);
            }
        }
        

        private void Awake()
        {
            if (_infoButton)
            {
                _infoButton.onClick.AddListener(_infoListener.Invoke);
            }
            if (_dynamicList)
            {
                // Makes this view the row source, so the list calls ChildCount and GetItem on it.
                _dynamicList.Storage = this;
            }
        }

        private void OnDestroy()
        {
            if (_infoButton)
            {
                _infoButton.onClick.RemoveListener(_infoListener.Invoke);
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Rebuilds _collection before the header labels are set; unlike UpdateCount and
        /// RemoveItem, it does not call ReloadData.
        /// </summary>
        public void SetContent(ClanShopWindowEntity entity)
        {
            _entity = entity;
            SetItems();
            if (_loyaltyTitleText)
            {
                _loyaltyTitleText.text = entity.LoyaltyTitle;
            }
            if (_loyaltyText)
            {
                _loyaltyText.text = entity.Loyalty;
            }
            if (_resourceIconImage)
            {
                _resourceIconImage.SetSprite(entity.ResourceIcon);
            }
        }

        public void UpdateCount(ClanShopWindowEntity entity)
        {
            // With no current categories, the incoming partial entity simply becomes the model.
            if (_entity.Categories.IsNullOrEmpty())
            {
                _entity = entity;
                SetItems();
                if (_dynamicList)
                {
                    _dynamicList.ReloadData();
                }
                return;
            }
            // Otherwise each incoming category is matched to existing ones by Title, so both sides
            // must produce titles the same way; incoming categories and items with no match are
            // dropped, not added.
            foreach (ShopClanCategoryEntity newCategory in entity.Categories)
            {
                if (newCategory == null)
                    continue;

                foreach (ShopClanCategoryEntity currentCategory in _entity.Categories)
                {
                    if (currentCategory == null || newCategory.Title != currentCategory.Title)
                        continue;
                    UpdateCategory(newCategory, currentCategory);
                }
            }
            SetItems();
            if (_dynamicList)
            {
                _dynamicList.ReloadData();
            }
        }

        /// <summary>
        /// Removes the first row in each category whose ItemLevelCount equals the given one; the
        /// break right after Remove ends that enumeration before the changed list is read again. A
        /// category that becomes empty is dropped, and the scan stops there.
        /// </summary>
        public void RemoveItem(ItemLevelCount item)
        {
            foreach (ShopClanCategoryEntity category in _entity.Categories)
            {
                if (category == null || category.Items.IsNullOrEmpty())
                    continue;

                foreach (ShopClanItemEntity items in category.Items)
                {
                    if (items == null || !items.Item.Equals(item))
                        continue;

                    category.Items.Remove(items);
                    break;
                }
                if (category.Items.IsNullOrEmpty())
                {
                    _entity.Categories.Remove(category);
                    break;
                }
            }
            SetItems();
            if (_dynamicList)
            {
                _dynamicList.ReloadData();
            }
        }

        public void UpdateItemPoints(string value)
        {
            if (_loyaltyText)
            {
                _loyaltyText.text = value;
            }
        }

        public void ClearScroll()
        { 
            if (_dynamicList)
            {
                _dynamicList.ClearAll();
            }
        }

        private void UpdateCategory(ShopClanCategoryEntity newCategory, ShopClanCategoryEntity currentCategory)
        {
            foreach (ShopClanItemEntity newItem in newCategory.Items)
            {
                if (newItem == null)
                    continue;

                foreach (ShopClanItemEntity currentItem in currentCategory.Items)
                {
                    if (currentItem == null || currentItem.Item.id != newItem.Item.id ||
                        currentItem.Item.level != newItem.Item.level)
                        continue;

                    // Only the ItemLevelCount is swapped, which carries the new count; the name,
                    // price and other texts stay as first built.
                    currentItem.Item = newItem.Item;
                }
            }
        }

        private void BuyHandler(ItemLevelCount item)
        {
            _buyListener.Invoke(item);
        }

        /// <summary>
        /// Flattens categories into rows: one header for each non-empty category, followed by its
        /// non-null items. For example, categories with 3 and 2 items give 7 rows, with headers at
        /// rows 0 and 4.
        /// </summary>
        private void SetItems()
        {
            _collection.Clear();
            foreach (ShopClanCategoryEntity category in _entity.Categories)
            {
                if (category == null || category.Items.IsNullOrEmpty())
                    continue;

                _collection.Add(new ClanShopItem{ShopClanCategoryEntity = category});

                foreach (ShopClanItemEntity items in category.Items)
                {
                    if (items == null)
                        continue;

                    _collection.Add(new ClanShopItem { ShopClanItemEntity = items });
                }
            }
        }


        private List<ClanShopItem> _collection = new List<ClanShopItem>();

        public int ChildCount()
        {
            return _collection.Count;
        }

        /// <summary>
        /// The row kind comes from IsItem. The chosen pooled view is filled, tagged with its row
        /// and returned; when the pool yields nothing, that empty result is returned without setup.
        /// </summary>
        public IDynamicScrollItem GetItem(int row)
        {
            ClanShopItem item = _collection[row];
            if (item.IsItem)
            {
                var view = _dynamicList.GetPoolObject<ShopClanItemView>();
                if (view)
                {
                    view.SetContent(item.ShopClanItemEntity);
                    // Routes each item view's BUY through BuyHandler to this view's own listener.
                    view.BUY += BuyHandler;
                    view.Row = row;
                }
                return view;
            }

            var category = _dynamicList.GetPoolObject<ShopClanCategoryView>();
            if (category)
            {
                category.SetContent(item.ShopClanCategoryEntity);
                category.Row = row;
            }
            return category;
        }

        public void UpdateItem(int row, IDynamicScrollItem item)
        {
        }
    }
}
