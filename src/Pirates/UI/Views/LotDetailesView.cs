/*
 * Shows the details of a purchasable lot. SetContent copies an entity's fields into whichever UI
 * references are assigned and skips unassigned ones. It shows or hides the title, base price,
 * second bonus and chest sections according to the entity's content. It then fills a scrolled list
 * of item and chest rows and scrolls back to the top. Rows are reused by moving them between the
 * scroll content and a pool transform, and new ones are instantiated only when the pool has none
 * of the needed kind. The buy button raises BUY with the entity's PurchaseId. Both chest buttons
 * raise CHEST with its ChestItem. The BasePrice, Price and Percent setters update single texts
 * after SetContent; Percent reuses the total stored by it.
 */
using Common.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
    public class LotDetailesView : BaseWindowView
    {
        /// <summary>
        /// Subscriptions go to the OneListener instances below rather than to a delegate field;
        /// BuyHandler and ChestHandler invoke them.
        /// </summary>
        public event Action<Int32> BUY { add { _buyListener.Add(value); } remove { _buyListener.Remove(value); } }
        public event Action<Common.Data.ItemLevelCount> CHEST { add { _chestListener.Add(value); } remove { _chestListener.Remove(value); } }

        #region Fields
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private GameObject _titleObject;
        [SerializeField]
        private Text _timeTitleText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private ImageOverride _backgroundImage;

        // Description
        [Space(12)]
        [SerializeField]
        private Text _baseGemsText;
        [SerializeField]
        [Space(12)]
        private Text _benefitText;
        [SerializeField]
        private Text _totalGemsText;

        // Bonus
        [Space(12)]
        [SerializeField]
        private Text _bonusTitleText;
        [SerializeField]
        private Text _bonusValueText;

        // Заголовки бонусов
        [SerializeField]
        private Text _descriptionBonus1;
        [SerializeField]
        private Text _descriptionBonus2;

        // числа бонусов
        [SerializeField]
        private Text _descriptionValueGems;  // кристалы
        [SerializeField]
        private Text _descriptionValueItems;     // кристалтиксы
        [SerializeField]
        private GameObject _bonus2Crystal;        // полушка кристаликсов

        // Chest
        [SerializeField, Space(12)]
        private GameObject _chestObject;
        [SerializeField]
        private ImageOverride _chestIconImage;
        [SerializeField]
        private Text _chestNameText;
        [SerializeField]
        private Text _chestTimeText;
        [SerializeField]
        private Text _chestDetailedText;
        [SerializeField]
        private Button _chestButton;
        [SerializeField]
        private Button _chestInfoButton;
        [SerializeField]
        private Text _chestCountText;

        // Buy
        [SerializeField, Space(12)]
        private Text _basePriceText;

        [SerializeField]
        private GameObject _basePriceObject;

        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _buyText;
        [SerializeField]
        private Button _buyButton;

        // List
        [SerializeField, Space(12)]
        private Transform _scrollTransform;
        [SerializeField]
        private GameObject _prefabItem;
        [SerializeField]
        private GameObject _prefabChest;
        [SerializeField]
        private Transform _poolTransform;
        [SerializeField]
        private ScrollRect _scrollRect;
        #endregion

        /// <summary>
        /// Entity from the last SetContent. SetList, BuyHandler and ChestHandler read it, so
        /// SetContent must run before the list is built or a button is clicked.
        /// </summary>
        private Pirates.UI.Entity.LotDetailesEntity _entity;
        private OneListener<Int32> _buyListener = new OneListener<Int32>();
        private OneListener<Common.Data.ItemLevelCount> _chestListener = new OneListener<Common.Data.ItemLevelCount>();
        /// <summary>
        /// Kept so the Percent setter can rebuild the total text without the entity.
        /// </summary>
        private String totalGems;

        /// <summary>
        /// The chest button and the chest info button both route to ChestHandler, so either raises
        /// the same CHEST event.
        /// </summary>
        private void Awake()
        {
            if (_buyButton != null)
            {
                _buyButton.onClick.AddListener(BuyHandler);
            }

            if (_chestButton != null)
            {
                _chestButton.onClick.AddListener(ChestHandler);
            }

            if (_chestInfoButton != null)
            {
                _chestInfoButton.onClick.AddListener(ChestHandler);
            }
        }

        public void SetContent(Pirates.UI.Entity.LotDetailesEntity entity)
        {
            _entity = entity;

            if (_titleText != null)
            {
                _titleText.text = entity.Title;
            }

            if (_titleObject != null)
            {
                // The title block is hidden when Title is null or empty.
                _titleObject.SetActive(!String.IsNullOrEmpty(entity.Title));
            }

            if (_timeTitleText != null)
            {
                _timeTitleText.text = entity.TimeTitle;
            }

            if (_iconImage != null)
            {
                _iconImage.SetSprite(entity.Icon);
            }

            if (_backgroundImage != null)
            {
                _backgroundImage.SetSprite(entity.Background);
            }

            if (_baseGemsText != null)
            {
                _baseGemsText.text = entity.BaseGems;
            }

            if (_basePriceText != null)
            {
                _basePriceText.text = entity.BasePrice;
            }

            if (_basePriceObject != null)
            {
                // The base price row is hidden when BasePrice is null or empty.
                _basePriceObject.SetActive(!String.IsNullOrEmpty(entity.BasePrice));
            }

            if (_priceText != null)
            {
                _priceText.text = entity.Price;
            }

            if (_buyText != null)
            {
                _buyText.text = entity.BuyText;
            }

            if (_descriptionBonus1 != null)
            {
                _descriptionBonus1.text = entity.DescriptionBonus;
            }

            if (_descriptionBonus2 != null)
            {
                _descriptionBonus2.text = entity.DescriptionBonus2;
            }

            if (_descriptionValueGems != null)
            {
                _descriptionValueGems.text = entity.DescriptionValueGems;
            }

            if (_descriptionValueItems != null)
            {
                _descriptionValueItems.text = entity.DescriptionValueItems;
            }


            // The second bonus line, its value and the crystal object appear only when the entity
            // has at least one item, so Items must not be null.
            if (_descriptionBonus2 != null)
            {
                _descriptionBonus2.gameObject.SetActive(entity.Items.Count > 0);
            }
            if (_descriptionValueItems != null)
            {
                _descriptionValueItems.gameObject.SetActive(entity.Items.Count > 0);
            }
            if (_bonus2Crystal != null)
            {
                _bonus2Crystal.SetActive(entity.Items.Count > 0);
            }

            if (_benefitText != null)
            {
                _benefitText.text = entity.Benefit;
            }
            totalGems = entity.TotalGems;
            if (_totalGemsText != null)
            {
                // Colours the total and appends a space and the percent. With TotalGems "500" and
                // Percent "+20%", the text becomes <color=#e73434>500</color> +20%.
                _totalGemsText.text = "<color=#e73434>" + entity.TotalGems + "</color> " + entity.Percent;
            }

            if (_bonusTitleText != null)
            {
                _bonusTitleText.text = entity.BonusTitle;
            }

            if (_bonusValueText != null)
            {
                _bonusValueText.text = entity.BonusValue;
            }

            if (_chestObject != null)
            {
                _chestObject.SetActive(entity.HasChest);
            }

            if (_chestIconImage != null)
            {
                _chestIconImage.SetSprite(entity.ChestIcon);
            }

            if (_chestTimeText != null)
            {
                _chestTimeText.text = entity.ChestTime;
            }

            if (_chestNameText != null)
            {
                _chestNameText.text = entity.ChestName;
            }

            if (_chestCountText != null)
            {
                _chestCountText.text = entity.ChestCount;
            }

            if (_chestDetailedText != null)
            {
                _chestDetailedText.text = entity.ChestDetail;
            }

            // The list is filled after the texts. In a ScrollRect, a vertical normalized position
            // of 1 is the top.
            SetList();
            if(_scrollRect!=null)
            {
                _scrollRect.verticalNormalizedPosition = 1.0f; 
            }
        }

        public string TimeText
        {
            get
            {
                return _timeText.text;
            }
            // Writes are ignored when no time text is assigned.
            set
            {
                if (_timeText != null)
                {
                    _timeText.text = value;
                }
            }
        }

        /// <summary>
        /// Makes the scroll content hold exactly one row per entry in _entity.Items, in the same
        /// order, and does nothing when the scroll transform is unassigned.
        /// </summary>
        private void SetList()
        {
            if (_scrollTransform == null)
            {
                return;
            }

            // чистим элемнты
            for (Int32 i = (_scrollTransform.childCount - 1); i >= _entity.Items.Count; i--)
            {
                // Walks from the last child down to index Items.Count. With 5 children and 3
                // items, children 4 and 3 go to the pool and 0 to 2 stay. Going backwards keeps
                // the indices of unvisited children valid.
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }

            // рисуем элементы
            for (Int32 i = 0; i < _entity.Items.Count; i++)
            {
                // A slot that already exists is reused only when its kind matches the entry;
                // otherwise it is parked and a view of the right kind takes its place. Only the
                // component types the prefabs carry decide what fits.
                Boolean isChest = _entity.Items[i] is Entity.ChestDetailesEntity;
                Transform slot = _scrollTransform.childCount > i ? _scrollTransform.GetChild(i) : null;
                if (slot != null && (slot.GetComponent<ChestDetailesView>() != null) != isChest)
                {
                    slot.SetParent(_poolTransform, false);
                    slot = null;
                }
                if (slot == null)
                {
                    slot = isChest ? AddChest() : AddItem();
                    // AddItem and AddChest attach the row at the end of the content; this moves it
                    // to position i and pushes any later children down.
                    slot.SetSiblingIndex(i);
                }

                // Chest rows are also read through ItemDetailView, so their prefab must carry that
                // component or a derived one; otherwise the row is logged and left unfilled.
                ItemDetailView view = _scrollTransform.GetChild(i).GetComponent<ItemDetailView>();
                if (view == null)
                {
                    Logger.Log("[LotDetailesView] item error");
                    continue;
                }
                // Alternates row backgrounds: indices 1, 3 and 5 get one, and 0, 2 and 4 do not.
                _entity.Items[i].BackgroundActive = (i % 2 == 1);
                view.SetContent(_entity.Items[i]);
            }
        }

        /// <summary>
        /// Set-only; updates just the base price text. The base price object's visibility is left
        /// as SetContent set it.
        /// </summary>
        public String BasePrice
        {
            set
            {
                if (_basePriceText != null)
                {
                    _basePriceText.text = value;
                }
            }
        }

        public String Price
        {
            set
            {
                if (_priceText != null)
                {
                    _priceText.text = value;
                }
            }
        }
        /// <summary>
        /// Rebuilds the total text with the totalGems kept by the last SetContent. Before any
        /// SetContent that value is null, and string concatenation treats it as empty.
        /// </summary>
        public string Percent
        {
            set
            {
                if (_totalGemsText != null)
                {
                    _totalGemsText.text = "<color=#e73434>" + totalGems + "</color> " + value;
                }
            }
        }

        /// <summary>
        /// Takes the first pooled child that has an ItemDetailView but no ChestDetailesView, so
        /// chest rows are never reused as plain items. Without one, it instantiates _prefabItem.
        /// The loop returns as soon as it reparents a child, so the shrinking pool does not disturb
        /// the index.
        /// </summary>
        private Transform AddItem()
        {
            for (Int32 i = 0; i < _poolTransform.childCount; i++)
            {
                Transform transform = _poolTransform.GetChild(i);
                if (transform.GetComponent<ChestDetailesView>() == null
                    && transform.GetComponent<ItemDetailView>() != null)
                {
                    transform.SetParent(_scrollTransform, false);
                    return transform;
                }
            }
            GameObject go = Instantiate(_prefabItem);
            go.transform.SetParent(_scrollTransform, false);
            return go.transform;
        }
        /// <summary>
        /// Takes the first pooled child that has a ChestDetailesView, or instantiates _prefabChest
        /// when there is none.
        /// </summary>
        private Transform AddChest()
        {
            for (Int32 i = 0; i < _poolTransform.childCount; i++)
            {
                Transform transform = _poolTransform.GetChild(i);

                if (transform.GetComponent<ChestDetailesView>() != null)
                {
                    transform.SetParent(_scrollTransform, false);
                    return transform;
                }
            }
            GameObject go = Instantiate(_prefabChest);
            go.transform.SetParent(_scrollTransform, false);
            return go.transform;
        }

        private void BuyHandler()
        {
            // Passes the PurchaseId of the last entity given to SetContent.
            _buyListener.Invoke(_entity.PurchaseId);
        }
        private void ChestHandler()
        {
            // Passes the ChestItem of the last entity given to SetContent.
            _chestListener.Invoke(_entity.ChestItem);
        }
    }
}
