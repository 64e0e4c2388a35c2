/*
 * Fills one time-limited purchase lot card from a TimeLotEntity and relays its button clicks as
 * events. Those events carry the lot's PurchaseId, its chest item, or a clicked item with its
 * RectTransform. SetContent stores the entity and copies its strings and sprites into whichever
 * serialized widgets are assigned. It also rebuilds a reusable pool of LotItemView children under
 * the scroll transform. The stored entity is shared with Height and the chest handler, so
 * SetContent has to run before either is used. Awake wires the buttons once, and each public event
 * adds or removes a handler on its private OneListener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class TimeLotView : MonoBehaviour, IDynamicScrollItem
    {
        //доп
        [UnityEngine.SerializeField]
        private Text _titleText;
        [UnityEngine.SerializeField]
        private GameObject _titleObject;
        [UnityEngine.SerializeField]
        private Text _timeTitleText;
        [UnityEngine.SerializeField]
        private Text _timeText;
        [UnityEngine.SerializeField]
        private ImageOverride _iconImage;
        [UnityEngine.SerializeField]
        private ImageOverride _backgroundImage;

        [UnityEngine.SpaceAttribute(12f)]
        [UnityEngine.SerializeField]
        private Text _baseGemsText;
        [UnityEngine.SerializeField]
        private Text _basePriceText;
        [UnityEngine.SerializeField]
        private GameObject _basePriceObject;
        [UnityEngine.SerializeField]
        private Text _priceText;
        [UnityEngine.SerializeField]
        private Text _buyText;
        [UnityEngine.SerializeField]
        private Button _buyButton;

        [UnityEngine.SerializeField]
        [UnityEngine.SpaceAttribute(12f)]
        private Text _benefitText;
        [UnityEngine.SerializeField]
        private Text _totalGemsText;
        [UnityEngine.SerializeField]
        private Text _percentText;

        [UnityEngine.SerializeField]
        [UnityEngine.SpaceAttribute(12f)]
        private Text _bonusTitleText;
        [UnityEngine.SerializeField]
        private Text _bonusValueText;
        [UnityEngine.SerializeField]
        private Text _descriptionBonus1;
        [UnityEngine.SerializeField]
        private Text _descriptionBonus2;
        [UnityEngine.SerializeField]
        private Text _descriptionValueGems;
        [UnityEngine.SerializeField]
        private Text _descriptionValueItems;
        [UnityEngine.SerializeField]
        private Transform _descriptionIconImage;

        [UnityEngine.SerializeField]
        [UnityEngine.SpaceAttribute(12f)]
        private GameObject _chestObject;
        [UnityEngine.SerializeField]
        private ImageOverride _chestIconImage;
        [UnityEngine.SerializeField]
        private Text _chestNameText;
        [UnityEngine.SerializeField]
        private Text _chestDetailedText;
        [UnityEngine.SerializeField]
        private Text _chestCountText;
        [UnityEngine.SerializeField]
        private Button _chestButton;
        [UnityEngine.SerializeField]
        private Button _chestInfoButton;

        [UnityEngine.SerializeField]
        [UnityEngine.SpaceAttribute(12f)]
        private Transform _scrollTransform;
        [UnityEngine.SerializeField]
        private GameObject _lotItemPrefab;

        [UnityEngine.SerializeField]
        [UnityEngine.SpaceAttribute(12f)]
        private Button _showAllButton;
        [UnityEngine.SerializeField]
        private Text _showAllText;

        /// <summary>
        /// Set from entity.RemainingTime in SetContent and hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public int FinishTime;
        /// <summary>
        /// Copied from the entity in SetContent; this is the value passed to BUY and SHOW_ALL
        /// handlers.
        /// </summary>
        [HideInInspector]
        public int PurchaseId;
        public int Row { get; set; }

        /// <summary>
        /// Subscribing stores the handler in _buyClickListener; a click on the buy button then
        /// invokes it with PurchaseId.
        /// </summary>
        public event Action<int> BUY
        {
            add { _buyClickListener.Add(value); }
            remove { _buyClickListener.Remove(value); }
        }
        public event Action<int> SHOW_ALL
        {
            add { _showAllClickListener.Add(value); }
            remove { _showAllClickListener.Remove(value); }
        }
        private OneListener<int> _buyClickListener = new OneListener<int>();
        private OneListener<int> _showAllClickListener = new OneListener<int>();
        /// <summary>
        /// Raised by both the chest button and the chest info button, with the stored entity's
        /// ChestItem.
        /// </summary>
        public event Action<Common.Data.ItemLevelCount> CHEST
        {
            add { _chestListener.Add(value); }
            remove { _chestListener.Remove(value); }
        }
        private OneListener<Common.Data.ItemLevelCount> _chestListener = new OneListener<Common.Data.ItemLevelCount>();
        /// <summary>
        /// Forwards clicks from pooled LotItemView children, passing the clicked item's data and
        /// its RectTransform.
        /// </summary>
        public event Action<Common.Data.ItemLevelCount, RectTransform> ITEM_INFO
        {
            add { _itemInfoListener.Add(value); }
            remove { _itemInfoListener.Remove(value); }
        }
        private OneListener<Common.Data.ItemLevelCount, RectTransform> _itemInfoListener = new OneListener<Common.Data.ItemLevelCount, RectTransform>();

        private TimeLotEntity _entity;
        /// <summary>
        /// The null checks let a prefab leave any button unassigned; both chest buttons share
        /// ChestHandler, so either one raises CHEST.
        /// </summary>
        private void Awake()
        {
            if (_buyButton) _buyButton.onClick.AddListener(BuyHandler);
            if (_chestButton) _chestButton.onClick.AddListener(ChestHandler);
            if (_chestInfoButton) _chestInfoButton.onClick.AddListener(ChestHandler);
            if (_showAllButton) _showAllButton.onClick.AddListener(ShowAllHandler);
        }

        public void SetContent(TimeLotEntity entity)
        {
            _entity = entity;

            PurchaseId = entity.PurchaseId;
            // FinishTime takes the numeric RemainingTime, while the label gets the separate Time
            // string through the TimeText setter.
            FinishTime = entity.RemainingTime;
            TimeText = entity.Time;

            //доп
            if (_titleText) _titleText.text = entity.Title;
            // The title row is hidden when Title is null or empty, though the text is still
            // assigned above.
            if (_titleObject)_titleObject.SetActive(!string.IsNullOrEmpty(entity.Title));
            if (_timeTitleText) _timeTitleText.text = entity.TimeTitle;

            if (_iconImage) AsyncImageUtils.SetSprite(_iconImage, entity.Icon);
            if (_backgroundImage) AsyncImageUtils.SetSprite(_backgroundImage, entity.Background);

            if (_baseGemsText) _baseGemsText.text = entity.BaseGems;
            if (_basePriceText) _basePriceText.text = entity.BasePrice;
            // Same rule for the base price block: an empty or null BasePrice hides it.
            if (_basePriceObject) _basePriceObject.SetActive(!string.IsNullOrEmpty(entity.BasePrice));
            if (_priceText) _priceText.text = entity.Price;
            if (_buyText) _buyText.text = entity.BuyText;

            if (_benefitText) _benefitText.text = entity.Benefit;
            if (_totalGemsText) _totalGemsText.text = entity.TotalGems;
            if (_percentText) _percentText.text = entity.Percent;

            if (_bonusTitleText) _bonusTitleText.text = entity.BonusTitle;
            if (_bonusValueText) _bonusValueText.text = entity.BonusValue;
            if (_descriptionBonus1) _descriptionBonus1.text = entity.DescriptionBonus;
            if (_descriptionBonus2) _descriptionBonus2.text = entity.DescriptionBonus2;
            if (_descriptionValueGems) _descriptionValueGems.text = entity.DescriptionValueGems;
            if (_descriptionValueItems) _descriptionValueItems.text = entity.DescriptionValueItems;
            // These three parts show only when the entity lists at least one item, so Items must
            // not be null here.
            if (_descriptionBonus2) _descriptionBonus2.gameObject.SetActive(entity.Items.Count > 0);
            if (_descriptionValueItems) _descriptionValueItems.gameObject.SetActive(entity.Items.Count > 0);
            if (_descriptionIconImage) _descriptionIconImage.gameObject.SetActive(entity.Items.Count > 0);

            if (_chestObject) _chestObject.SetActive(entity.HasChest);
            if (_chestIconImage) AsyncImageUtils.SetSprite(_chestIconImage, entity.ChestIcon);
            if (_chestNameText) _chestNameText.text = entity.ChestName;
            if (_chestDetailedText) _chestDetailedText.text = entity.ChestDetail;
            if (_chestCountText) _chestCountText.text = entity.ChestCount;

            if (_showAllText) _showAllText.text = entity.ShowAll;

            // Without a scroll parent no item views are built or shown, and the method stops after
            // all text and sprites are set.
            if (_scrollTransform == null) return;

            // Hides pooled views beyond the new item count; with five pooled views and three
            // items, views 3 and 4 are hidden and views 0 to 2 are reused below.
            for (var i = entity.Items.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }

            for (var i = 0; i < entity.Items.Count; i++)
            {
                // The pool only grows: a view is instantiated when index i has none yet, parented
                // under _scrollTransform without keeping its world position.
                if (_items.Count <= i)
                {
                    var itemGameobject = UnityEngine.Object.Instantiate(_lotItemPrefab, _scrollTransform, false);
                    _items.Add(itemGameobject.GetComponent<LotItemView>());
                    // CLICK is subscribed only when a view is created, so a reused view never gets
                    // a second InfoHandler.
                    _items[i].CLICK += InfoHandler;
                }
                _items[i].gameObject.SetActive(true);
                _items[i].SetContent(entity.Items[i]);
            }
            // The whole scroll area is hidden when the entity has no items.
            _scrollTransform.gameObject.SetActive(entity.Items.Count != 0);
        }
        private void InfoHandler(Common.Data.ItemLevelCount data, RectTransform transf)
        {
            _itemInfoListener.Invoke(data, transf);
        }
        /// <summary>
        /// SetContent writes entity.Time through this setter, which skips an unassigned label.
        /// </summary>
        public string TimeText
        {
            get { return _timeText.text; }
            set
            {
                if (_timeText)
                    _timeText.text = value;
            }
        }
        private void ShowAllHandler()
        {
            _showAllClickListener.Invoke(PurchaseId);
        }
        private void BuyHandler()
        {
            _buyClickListener.Invoke(PurchaseId);
        }
        /// <summary>
        /// Reads the stored entity, so it depends on SetContent having run first.
        /// </summary>
        private void ChestHandler()
        {
            _chestListener.Invoke(_entity.ChestItem);
        }
        /// <summary>
        /// Computed from the stored entity, where rows is Items.Count divided by 6, rounded up.
        /// With 8 items and a chest, rows = 2, giving 1080 + 2*186 = 1452. Then +73 because rows
        /// &gt; 0 gives 1525, +215 for the chest gives 1740, and +(2-1)*38 gives 1778. With no
        /// items and no chest the result is 1080.
        /// </summary>
        public float Height { 
            get {
                var rows = _entity.Items.Count / 6;
                if (_entity.Items.Count % 6 != 0) rows++;
                float h = 1080 + rows * 186;
                if (rows > 0) h += 73;
                if (_entity.HasChest) h += 215;
                if (rows > 1) h += (rows - 1) * 38;
                return h;
            } 
        }

        /// <summary>
        /// The as cast yields null if this object's transform is not a RectTransform.
        /// </summary>
        public RectTransform RectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Pool of item views built by SetContent; entries are kept and hidden rather than
        /// destroyed.
        /// </summary>
        private List<LotItemView> _items = new List<LotItemView>();

    }
}
