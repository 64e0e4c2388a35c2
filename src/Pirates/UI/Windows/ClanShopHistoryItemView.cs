/*
 * Holds the text data for the clan shop history and renders one history row inside a DynamicList.
 * ClanShopHistoryEntity groups header labels with a list of ClanShopHistoryItemEntity rows.
 * ClanShopHistoryItemView copies one such row into its Text and Image components and reports a
 * fixed height and its row index back to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanShopHistoryEntity
	{
        public string Description;
        public string PurchasedFromShop;
        public string AddedToShop;
        public string Date;
        public string Name;
        public string Item;
        public string Price;
        public string WarningText;
        public List<ClanShopHistoryItemEntity> Items;
    }

    public class ClanShopHistoryItemEntity
	{
        public string DateTop;
        public string DateBottom;
        public string Name;
        public string Item;
        public string Price;
        public AsyncSprite Icon;
    }

    /// <summary>
    /// Scroll cell for one history row; the list reads Height to lay the cell out and assigns Row
    /// to tell it which entry it shows.
    /// </summary>
    public class ClanShopHistoryItemView : MonoBehaviour, IDynamicScrollItem
    {
        [SerializeField]
        private Text _dateTopText;
        [SerializeField]
        private Text _dateBottomText;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _itemText;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Text _priceText;
        private int _row;

        /// <summary>
        /// Each field is written only when its component is assigned in the inspector, so a prefab
        /// may leave any of these labels or the icon unassigned without failing.
        /// </summary>
        public void SetContent(ClanShopHistoryItemEntity entity)
        {
            if (_dateTopText)
            {
                _dateTopText.text = entity.DateTop;
            }
            if (_dateBottomText)
            {
                _dateBottomText.text = entity.DateBottom;
            }
            if (_nameText)
            {
                _nameText.text = entity.Name;
            }
            if (_itemText)
            {
                _itemText.text = entity.Item;
            }
            if (_iconImage)
            {
                _iconImage.SetSprite(entity.Icon);
            }
            if (_priceText)
            {
                _priceText.text = entity.Price;
            }
        }

        /// <summary>
        /// Constant, so every history row occupies the same 106 units whatever its text length.
        /// </summary>
        public float Height
        {
            get
            {
                return 106f;
            }
        }

        /// <summary>
        /// Backing field set by the list when the cell is bound to an entry.
        /// </summary>
        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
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
