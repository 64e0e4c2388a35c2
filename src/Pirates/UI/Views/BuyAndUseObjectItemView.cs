/*
 * Drives one row of a buy-and-use list. SetData copies an item's title, description, icon,
 * quantity, price and bonus entries onto the row, and swaps between the buy and apply wrappers
 * depending on whether the player owns the item. Awake wires both the apply and buy buttons to the
 * same handler, which raises APPLY_CLICK with the bound ObjectData, and OnDestroy unwires them.
 * Bonus entries are pooled instances of a CustomChestView template, returned and rebuilt on every
 * SetData call.
 */
using System.Collections.Generic;
using Pirates.ObjectsWindow;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
	public class BuyAndUseObjectItemView : MonoBehaviour
	{
		[SerializeField] private ImageOverride _itemImage;
		[SerializeField] private Text          _itemName;
		[SerializeField] private Text          _itemDescription;
		[SerializeField] private GameObject    _countWrapper;
		[SerializeField] private Text          _itemCountDescription;
		[SerializeField] private Text          _itemCount;
		[SerializeField] private Button        _applyItemButton;
		[SerializeField] private Button        _buyItemButton;
		[SerializeField] private Text          _price;
		[SerializeField] private Text          _applyText;
		[SerializeField] private Text          _buyText;
		[SerializeField] private GameObject    _buyWrapper;
		[SerializeField] private GameObject    _applyWrapper;

		[SerializeField] private GameObject _bonusWrapper;
		[SerializeField] private Text       _nominalText;
		[SerializeField] private CustomChestView _customChestView;
		[SerializeField] private GameObject      _selectedIcon;

		#region events
		/// <summary>
		/// Backing store for APPLY_CLICK; the event accessors forward subscriptions here.
		/// </summary>
		private readonly OneListener<ObjectData> _onApplyButtonClick = new OneListener<ObjectData>();

		public event System.Action<ObjectData> APPLY_CLICK
		{
			add => _onApplyButtonClick.Add(value);
			remove => _onApplyButtonClick.Remove(value);
		}
		#endregion
		#region API
		public ImageOverride Image => _itemImage;
		internal Button BuyItemButton => _buyItemButton;
		internal Button ApplyItemButton => _applyItemButton;

		public ObjectData ObjectData => _data;
		#endregion
		#region monobehaviour
		private void Awake()
		{
			if (_applyItemButton != null)
			{
				_applyItemButton.onClick.AddListener(OnApplyButtonClick);
			}
			if (_buyItemButton != null)
			{
				_buyItemButton.onClick.AddListener(OnApplyButtonClick);
			}
		}

		private void OnDestroy()
		{
			if (_applyItemButton != null)
			{
				_applyItemButton.onClick.RemoveListener(OnApplyButtonClick);
			}
			if (_buyItemButton != null)
			{
				_buyItemButton.onClick.RemoveListener(OnApplyButtonClick);
			}
		}
		#endregion
		#region event handlers
		private void OnApplyButtonClick()
		{
			// Passes whichever ObjectData the last SetData stored, which is null before any
			// SetData.
			_onApplyButtonClick.Invoke(_data);
		}
		#endregion
		#region private methods
		private ObjectData _data;
		/// <summary>
		/// Bonus views currently parented under _bonusWrapper, kept so the next SetData can return
		/// them to the pool.
		/// </summary>
		private List<CustomChestView> _bonuses = new List<CustomChestView>();
		private void CleanBonusesCollection()
		{
			if(_bonuses.IsNullOrEmpty()) return;
			foreach (var bonus in _bonuses)
			{
				if(!bonus) continue;
				bonus.PutInPool();
			}
			_bonuses.Clear();
		}
		private void AddBonuses(BonusData[] data)
		{
			if(data.IsNullOrEmpty() || !_customChestView) return;

			foreach (var bonusData in data)
			{
				if(bonusData == null) continue;
				// Each bonus takes an instance from the template's pool. A null result skips that
				// bonus rather than ending the loop.
				var item = _customChestView.GetInstance();
				if(!item) continue;
				
				item.SetData(bonusData);
				_bonusWrapper.AddChild(item.gameObject);
				_bonuses.Add(item);
			}
		}
		#endregion
		public void SetData(ObjectData data, BuyAndUseObjectData val)
		{
			// A null item leaves the row showing its previous data. val is read below without a
			// check, so it must not be null.
			if(data == null) return; 
			_data = data; 
			if(_itemName) _itemName.text = data.Title;
			if(_itemDescription) _itemDescription.text = data.Description; 
			if (_buyText) _buyText.text = val.BuyText;
			if (_applyText) _applyText.text = val.UseText;
			if (_nominalText) _nominalText.text = data.Nominal;
			if(_selectedIcon)  _selectedIcon.SetActive(data.IsSelected);
			
			if (_itemImage && _itemImage.GetSprite() != data.Icon)
			{
				_itemImage.SetSprite(data.Icon);
			}
			if (_itemCount)
			{
				// Zero quantity hides the count; otherwise the count and its description are
				// refreshed. With val null and a non-zero quantity, the count wrapper keeps its
				// previous state.
				if (data.Quantity == 0)
				{
					if(_countWrapper) _countWrapper.gameObject.SetActive(false);
				}
				else if (val != null)
				{
					if (_countWrapper) _countWrapper.gameObject.SetActive(true);
					_itemCount.text = PriceFormat.FormatWhite(data.Quantity);
					if (_itemCountDescription) _itemCountDescription.text = val.CountMessageGreatThenZero;
				}
			}
			// Unowned items show the buy wrapper and price; owned ones show the apply wrapper.
			var itemShouldBeBoght = !data.IsBelongToPlayer;
			
			if (_buyWrapper) _buyWrapper.SetActive(itemShouldBeBoght);
			if (_applyWrapper) _applyWrapper.SetActive(!itemShouldBeBoght);
			if (_price) _price.text = data.Coast.ToString();
			
			// hasBonus is true when Bonuses is null or empty, so the wrapper is shown only when
			// there is at least one bonus.
			var hasBonus = data.Bonuses.IsNullOrEmpty();
			if(_bonusWrapper) _bonusWrapper.SetActive(!hasBonus);
			// Old bonus views are pooled before new ones are added, so repeated SetData calls do
			// not pile up children.
			CleanBonusesCollection();
			AddBonuses(data.Bonuses);
		}
	}
}
