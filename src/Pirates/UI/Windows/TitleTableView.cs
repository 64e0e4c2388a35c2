/*
 * Header row of the purchase history table. SetData copies the column captions from the history
 * entity. The IDynamicScrollItem members give the list a fixed height set in the inspector, the
 * row index and the row's RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Header row in the scroll list of ClanShopHistoryWindowView
	/// </summary>
	public class TitleTableView : MonoBehaviour, IDynamicScrollItem
	{
		[SerializeField]
		private Text _dateText;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _itemText;
		[SerializeField]
		private Text _priceText;

		[SerializeField]
		private float _heighth = 80f;

		public float Height { get { return _heighth; } }
		public int Row { get; set; }
		public RectTransform RectTransform { get { return transform as RectTransform; } }

		public void SetData(ClanShopHistoryEntity entity)
		{
			if (_dateText)
			{
				_dateText.text = entity.Date;
			}
			if (_nameText)
			{
				_nameText.text = entity.Name;
			}
			if (_itemText)
			{
				_itemText.text = entity.Item;
			}
			if (_priceText)
			{
				_priceText.text = entity.Price;
			}
		}
	}
}
