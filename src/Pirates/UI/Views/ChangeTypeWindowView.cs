/*
 * Unity view for a window that lists selectable change items, shows the resource cost and offers a
 * normal and an instant change button. Item views are recycled: AddChangeItem takes one from an
 * idle pool or instantiates the prefab, and ClearChangeItems parks them under _pool. The five
 * resource views are looked up by ResourceType value and moved between the grid and _pool. Clicks
 * are forwarded to the listeners of the three public events. Initialize must run first, because it
 * wires the buttons and fills the resource lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using Pirates.Records;
using Pirates.Views;
using System.Linq;
using Pirates.Types;

namespace Pirates.UI.Views
{
	public class ChangeTypeWindowView : BaseWindowView
	{
		[SerializeField]
		private UnityEngine.UI.Text _chooseResourceText;
		[SerializeField]
		private GameObject _changeItemPrefab;
		[SerializeField]
		private UnityEngine.UI.HorizontalLayoutGroup _changeItemContainer;
		[SerializeField]
		private UnityEngine.UI.GridLayoutGroup _resourceContainer;
		[Space(5)]
		[SerializeField]
		private UnityEngine.UI.Button _changeTypeButton;
		[SerializeField]
		private UnityEngine.UI.Button _changeInstantButton;
		[SerializeField]
		private UnityEngine.UI.Text _changeTypeBlockTitle;
		[SerializeField]
		private UnityEngine.UI.Text _changeInstantTypeBlockTitle;
		[SerializeField]
		private UnityEngine.UI.Text _changeTypeButtonText;
		[SerializeField]
		private UnityEngine.UI.Text _changeInstantButtonText;
		[SerializeField]
		private UnityEngine.UI.Text _selectResourceBuildingName;
		[Space(5)]
		[SerializeField]
		private ShaderSwitcher _changeTypeButtonShaderSwitcher;
		[SerializeField]
		private ShaderSwitcher _changeInstantButtonShaderSwitcher;
		[SerializeField]
		private UnityEngine.UI.Text _changeTypeTime;
		[SerializeField]
		private UnityEngine.UI.Text _instantChangePrice;
		[SerializeField]
		private BuildingShopItemResourceView _wood;
		[SerializeField]
		private BuildingShopItemResourceView _food;
		[SerializeField]
		private BuildingShopItemResourceView _iron;
		[SerializeField]
		private BuildingShopItemResourceView _stone;
		[SerializeField]
		private BuildingShopItemResourceView _gold;
		/// <summary>
		/// Parent for item and resource views that are not currently shown.
		/// </summary>
		[SerializeField]
		private GameObject _pool;
		private bool _changeItemSelected;

		/// <summary>
		/// Item views on display, in the order they were added; SelectFirstItem relies on this
		/// order.
		/// </summary>
		private List<ChangeTypeItemView> _changeTypeItemViewList = new List<ChangeTypeItemView>();
		/// <summary>
		/// Idle item views waiting for AddChangeItem to reuse them.
		/// </summary>
		private List<ChangeTypeItemView> _changeTypeItemViewListPool = new List<ChangeTypeItemView>();
		/// <summary>
		/// Maps a ResourceType value to its fixed resource view and is filled by Initialize.
		/// </summary>
		private Dictionary<int, BuildingShopItemResourceView> _resourceCollection = new Dictionary<int, BuildingShopItemResourceView>();

		private readonly OneListener<ChangeTypeItemView> _onSelectResourcetype = new OneListener<ChangeTypeItemView>();
		private readonly OneListener _onChangeTypeClick = new OneListener();
		private readonly OneListener _onInstantChangeClick = new OneListener();

		/// <summary>
		/// The custom accessors keep subscribers in OneListener objects, whose Invoke methods are
		/// called by the buttons and the item views.
		/// </summary>
		public event System.Action<ChangeTypeItemView> SELECT_RESOURCE_TYPE
		{
			add { _onSelectResourcetype.Add(value); }
			remove { _onSelectResourcetype.Remove(value); }
		}
		public event System.Action CHANGE_CLICK
		{
			add { _onChangeTypeClick.Add(value); }
			remove { _onChangeTypeClick.Remove(value); }
		}
		public event System.Action INSTANT_CHANGE_CLICK
		{
			add { _onInstantChangeClick.Add(value); }
			remove { _onInstantChangeClick.Remove(value); }
		}
		public void Initialize()
		{
			// On the first call the dictionary is still empty, so this moves nothing. On later
			// calls it parks the resource views before the lookup is rebuilt.
			ClearResources();

			_changeTypeButton.onClick.AddListener(_onChangeTypeClick.Invoke);
			_changeInstantButton.onClick.AddListener(_onInstantChangeClick.Invoke);

			// Cleared first because Dictionary.Add throws on a duplicate key, which a second call
			// would otherwise hit.
			_resourceCollection.Clear();
			_resourceCollection.Add((int)ResourceType.FOOD, _food);
			_resourceCollection.Add((int)ResourceType.WOOD, _wood);
			_resourceCollection.Add((int)ResourceType.STONE, _stone);
			_resourceCollection.Add((int)ResourceType.IRON, _iron);
			_resourceCollection.Add((int)ResourceType.GOLD, _gold);
		}
		public void SetTitle(string value)
		{
			_title.text = value;
		}
		public void SetChangeTypeButtonText(string value)
		{
			_changeTypeButtonText.text = value;
		}
		public void SetInstantChangeTypeButtonText(string value)
		{
			_changeInstantButtonText.text = value;
		}
		public void SetChangeTypeBlockTitle(string value)
		{
			_changeTypeBlockTitle.text = value;
		}
		public void SetInstantChangeTypeBlockTitle(string value)
		{
			_changeInstantTypeBlockTitle.text = value;
		}
		public void SetCooseResourceText(string text)
		{
			_chooseResourceText.text = text;
		}
		public void SetSelectBuildingName(string value)
		{
			_selectResourceBuildingName.text = value;
		}
		public void SetChangeTypeTime(string value)
		{
			_changeTypeTime.text = value;
		}
		public void InstantChangePrice(int value)
		{
			_instantChangePrice.text = value.ToString();
		}
		/// <summary>
		/// Reuses the first pooled view before instantiating a new one. Only new views get
		/// Initialize. Each returned view is subscribed so that its click raises
		/// SELECT_RESOURCE_TYPE.
		/// </summary>
		public ChangeTypeItemView AddChangeItem()
		{
			ChangeTypeItemView itemView = null;
			if (_changeTypeItemViewListPool.Count > 0)
			{
				itemView = _changeTypeItemViewListPool.First();
			}

			if (itemView != null)
			{
				_changeTypeItemViewListPool.Remove(itemView);
			}
			else
			{
				itemView = Instantiate(_changeItemPrefab).GetComponent<ChangeTypeItemView>();
				itemView.Initialize();
			}

			itemView.ON_CLICK += _onSelectResourcetype.Invoke;
			// false keeps local position and scale instead of world ones, as UI children need.
			itemView.transform.SetParent(_changeItemContainer.transform, false);
			_changeTypeItemViewList.Add(itemView);
			return itemView;
		}
		/// <summary>
		/// Pairs with AddChangeItem. Each view is unsubscribed before pooling, otherwise a reused
		/// view would forward its clicks twice.
		/// </summary>
		public void ClearChangeItems()
		{
			foreach (var item in _changeTypeItemViewList)
			{
				item.ON_CLICK -= _onSelectResourcetype.Invoke;
				item.transform.SetParent(_pool.transform, false);
				_changeTypeItemViewListPool.Add(item);
			}
			_changeTypeItemViewList.Clear();
		}
		/// <summary>
		/// Records whose id is not a ResourceType key are ignored. A match moves that view into the
		/// grid and shows its value and name.
		/// </summary>
		public void AddResource(RequirementItemRecord itemRecord, string resourceName, int index)
		{
			BuildingShopItemResourceView view;
			if (_resourceCollection.TryGetValue(itemRecord.id, out view))
			{
				view.transform.SetParent(_resourceContainer.transform, false);
				view.SetValue(itemRecord.value);
				view.SetResourceName(resourceName);
			}
		}
		/// <summary>
		/// Unknown ids are ignored, as in AddResource.
		/// </summary>
		public void UpdateAvailableResource(int id, bool value)
		{
			BuildingShopItemResourceView view;
			if (_resourceCollection.TryGetValue(id, out view))
			{
				view.SetValid(value);
			}
		}
		public void ClearResources()
		{
			foreach (var item in _resourceCollection.Values)
			{
				item.transform.SetParent(_pool.transform, false);
			}
		}
		/// <summary>
		/// Raises SELECT_RESOURCE_TYPE directly, the same as a click on that item.
		/// </summary>
		public void OnChangeItemSelect(ChangeTypeItemView itemView)
		{
			_onSelectResourcetype.Invoke(itemView);
		}
		public void AvailableButtons(bool value)
		{
			_changeTypeButtonShaderSwitcher.Switch(value);
			_changeInstantButtonShaderSwitcher.Switch(value);
		}
		/// <summary>
		/// Passes the negated flag to the switcher, whereas AvailableButtons passes its value
		/// through.
		/// </summary>
		public void SetChangeTypeButtonActive(bool value)
		{
			_changeTypeButtonShaderSwitcher.Switch(!value);
		}
		/// <summary>
		/// Selects the item for the building and falls back to the first item when none matches.
		/// With no items, nothing happens.
		/// </summary>
		public void SelectItemByBuildingId(int buildingId)
		{
			var currentItem = _changeTypeItemViewList.FirstOrDefault(x => x.BuildingId == buildingId);
			if (currentItem != null)
			{
				currentItem.Select();
			}
			else
			{
				SelectFirstItem();
			}
		}
		public void SelectFirstItem()
		{
			if (_changeTypeItemViewList.Count > 0)
			{
				_changeTypeItemViewList.First().Select();
			}
		}
	}
}
