/*
 * Shows the purchase history as a scrolling table and acts as the data source of its DynamicList.
 * SetContent stores the entity and fills the help texts, and AddItem appends a row to the stored
 * entity. The IStore methods map list rows onto that entity, with a header row first.
 * ValidateItemCount switches between the table background and the warning shown when there are no
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Clan shop purchase history window
	/// </summary>
	public class ClanShopHistoryWindowView : global::Pirates.UI.Views.BaseWindowView, UnityEngine.UI.IStore
	{
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Text _purchasedFromShopText;
		[SerializeField]
		private Text _addedToShopText;

		[SerializeField]
		private DynamicList _dynamicList;
		[SerializeField]
		private Text _textWarning;
		[SerializeField]
		private GameObject _textWarnintWrapper;
		[SerializeField]
		private GameObject _backGround;

		private ClanShopHistoryEntity _entity;

		public void SetContent(ClanShopHistoryEntity entity)
		{
			// Registers this view as the list's data source and clears rows left from earlier
			// content. This step is skipped when no list is assigned.
			if (_dynamicList)
			{
				_dynamicList.Storage = this;
				_dynamicList.ClearAll();
			}
			if (_descriptionText)
			{
				_descriptionText.text = entity.Description;
			}
			if (_purchasedFromShopText)
			{
				_purchasedFromShopText.text = entity.PurchasedFromShop;
			}
			if (_addedToShopText)
			{
				_addedToShopText.text = entity.AddedToShop;
			}
			if (_textWarning)
			{
				_textWarning.text = entity.WarningText;
			}
			_entity = entity;
			ValidateItemCount();
		}
		public void AddItem(ClanShopHistoryItemEntity entity)
		{
			if (_dynamicList)
			{
				_dynamicList.ReloadData();
			}
			_entity.Items.Add(entity);
			ValidateItemCount();
		}
		private void ValidateItemCount()
		{
			// The window counts as empty when there is no entity yet or no rows. Then the
			// background is hidden and the warning wrapper shown; otherwise the reverse.
			bool enableEmpty = _entity == null || _entity.Items.IsNullOrEmpty();
			if (_backGround)
			{
				_backGround.gameObject.SetActive(!enableEmpty);
			}
			if (_textWarnintWrapper)
			{
				_textWarnintWrapper.gameObject.SetActive(enableEmpty);
			}
		}
		//IStore
		public int ChildCount()
		{
			// Adds one row for the header at index 0, so three purchases give a count of 4. An
			// empty list gives 0, so the header is not shown either.
			return _entity.Items.IsNullOrEmpty() ? 0 : _entity.Items.Count + 1;
		}
		public IDynamicScrollItem GetItem(int row)
		{
			// Row 0 is the TitleTableView header. Any row r above it shows Items[r - 1], so row 1
			// is the first purchase.
			if (row == 0)
			{
				TitleTableView title = _dynamicList.GetPoolObject<TitleTableView>();
				title.SetData(_entity);
				title.Row = row;
				return title;
			}
			ClanShopHistoryItemView item = _dynamicList.GetPoolObject<ClanShopHistoryItemView>();
			item.SetContent(_entity.Items[row - 1]);
			item.Row = row;
			return item;
		}

		public void UpdateItem(int row, IDynamicScrollItem item)
		{

		}
	}
}
