/*
 * Holds a shop category's title and its item rows, and renders that title as a header cell in the
 * clan shop's DynamicList with a fixed height of 78.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ShopClanCategoryEntity
	{
        public string Title;
        public List<ShopClanItemEntity> Items;
    }

    public class ShopClanCategoryView : MonoBehaviour, IDynamicScrollItem
    {
        [SerializeField]
        private Text _titleText;
        private float _height = 78f;


        /// <summary>
        /// Writes only the title; the view renders the Items list separately as ShopClanItemView
        /// rows.
        /// </summary>
        public void SetContent(ShopClanCategoryEntity entity)
        {
            if (_titleText)
            {
                _titleText.text = entity.Title;
            }
        }

        /// <summary>
        /// Reads the text back from the label, so it requires _titleText to be assigned.
        /// </summary>
        public string TitleText
        {
            get
            {
                return _titleText.text;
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
