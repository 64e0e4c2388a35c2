/*
 * Holds the display data for one clan shop item and renders it as a DynamicList cell whose buy
 * button reports the item it shows. SetContent copies the entity's texts and sprites into
 * whichever components are assigned and stores the unlimited caption. It then calls UpdateItem to
 * store the ItemLevelCount and print its count. A click invokes the BUY listeners with the item
 * last passed to UpdateItem.
 */
using System;
using Common.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ShopClanItemEntity
	{
        /// <summary>
        /// Defaults to true, so entities built without setting it get the available shader state.
        /// </summary>
        public bool Available = true;
        public ItemLevelCount Item;
        public AsyncSprite Icon;
        public string HaveTitle;
        public string Name;
        public string Description;
        public AsyncSprite ResourceIcon;
        public string Price;
        public string BuyText;
        /// <summary>
        /// Caption shown in place of a count when the item count is -1.
        /// </summary>
        public string Unlimit;
    }

    public class ShopClanItemView : MonoBehaviour, IDynamicScrollItem
    {
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private Text _haveTitleText;
        [SerializeField]
        private Text _haveText;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Image _resourceIconImage;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Button _buyButton;
        [SerializeField]
        private Text _buyTitleText;
        [SerializeField]
        private ShaderSwitcher _shaderSwitcher;

        
        private ItemLevelCount _item;
        private string _unlimit;
        private OneListener<ItemLevelCount> _buyListener = new OneListener<ItemLevelCount>();
        /// <summary>
        /// Fixed 400-unit cell height reported to the list.
        /// </summary>
        private float _height = 400f;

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
            if (_buyButton)
            {
                _buyButton.onClick.AddListener(BuyHandler);
            }
        }

        public void SetContent(ShopClanItemEntity entity)
        {
            if (_iconImage)
            {
                _iconImage.SetSprite(entity.Icon);
            }
            if (_haveTitleText)
            {
                _haveTitleText.text = entity.HaveTitle;
            }
            // Must be stored before UpdateItem, which reads it when the count is -1.
            _unlimit = entity.Unlimit;
            UpdateItem(entity.Item);
            if (_nameText)
            {
                _nameText.text = entity.Name;
            }
            if (_descriptionText)
            {
                _descriptionText.text = entity.Description;
            }
            if (_resourceIconImage)
            {
                _resourceIconImage.SetSprite(entity.ResourceIcon);
            }
            if (_priceText)
            {
                _priceText.text = entity.Price;
            }
            if (_buyTitleText)
            {
                _buyTitleText.text = entity.BuyText;
            }
            if (_shaderSwitcher)
            {
                // Passes true when the entry is not available.
                _shaderSwitcher.Switch(!entity.Available);
            }
        }

        /// <summary>
        /// Sends the item currently held, so a recycled cell reports whatever SetContent or
        /// UpdateItem set last.
        /// </summary>
        private void BuyHandler()
        {
            _buyListener.Invoke(_item);
        }

        /// <summary>
        /// Delegates to ItemLevelCount.Equals with the stored item as the argument.
        /// </summary>
        public bool ItemEquals(ItemLevelCount item)
        {
            return item.Equals(_item);
        }

        /// <summary>
        /// Stores the item and prints its count: -1 shows the unlimit caption, and any other value
        /// gets an x prefix, e.g. 5 becomes "x5" and 0 becomes "x0".
        /// </summary>
        public void UpdateItem(ItemLevelCount item)
        {
            _item = item;
            if (_haveText)
            {
                bool isUnlimited = item.count == -1;
                _haveText.text = isUnlimited ? _unlimit : "x" + item.count;
            }
        }

        public float Height
        {
            get
            {
                return _height;
            }
        }

        public int Row
        {
            get;
            set;
        }

        public RectTransform RectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }
    }
}
