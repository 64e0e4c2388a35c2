/*
 * Presents a list of buyable or usable items under one header panel (progress timer, hero
 * experience, VIP, hero energy/HP or boosts) chosen from BuyAndUseObjectData.State. SetData picks
 * the header, moves the boost item to the front, and rebuilds the rows only when NeedToUpdateList
 * finds a difference, either all at once or a few per frame in a coroutine. Old rows are parked in
 * _useLessItems for GetItem to reuse; leftovers are unsubscribed and pooled. TickHandler feeds
 * timer values to the active header, and ApplyItem lowers a row's quantity before forwarding the
 * click through APPLY_ITEM.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities.ExtensionsMethods;
using UnityEngine.UI;
namespace Pirates.UI.Views
{
	public class BuyAndUseObjectView : BaseWindowView
	{
		#region events
		private readonly OneListener<ObjectData> _applyItem = new OneListener<ObjectData>();
		public event System.Action<ObjectData> APPLY_ITEM
		{
			add => _applyItem.Add(value);
			remove => _applyItem.Remove(value);
		}
		#endregion
		#region serialize fields
		[SerializeField] private BuyAndUseObjectItemView _objectItem;
		[SerializeField] private VerticalLayoutGroup     _itemsContainer;
		[SerializeField] private ProgressExpView _progressWrapper;
		[SerializeField] private HeroExpView     _heroExpWrapper;
		[SerializeField] private VipStatusView _VipWrapper;
		[SerializeField] private HeroEnergyView _heroEnergyWrapper;
		[SerializeField] private BoostView _boostView;
		[SerializeField] private GameObject _otherProcessPanel;
		#endregion
		#region API
		/// <summary>
		/// Returns the first row's buy button, or its apply button when the buy button is inactive
		/// in the hierarchy. With no rows it yields null.
		/// </summary>
		internal Button FirstBuyItemButton
		{
			get
			{
				var button = _content.Count > 0 ? _content[0].BuyItemButton : null;
				return button == null || button.gameObject.activeInHierarchy ? button : _content[0].ApplyItemButton;
			}
		}

		public void ResetScrollPosition()
		{
			_itemsContainer.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Refreshes only the hero experience or energy/HP panel and leaves the item rows alone. In
		/// other states it just stores the data for TickHandler.
		/// </summary>
		public void UpdateProgressDataHandler(BuyAndUseObjectData data)
		{
			if (data == null) return;
			_data = data;
			if (_heroExpWrapper && data.State == ViewState.HeroExp)
			{
				_heroExpWrapper.SetContent(data);
			}
			if (_heroEnergyWrapper && (data.State == ViewState.HeroEnergy || data.State == ViewState.HeroHP))
			{
				_heroEnergyWrapper.SetContent(data);
			}
		}
		public void SetData(BuyAndUseObjectData data, bool addItemImmediate = true)
		{
			if(data == null || data.ItemsData == null || data.ItemsData.ObjectsData == null) return;
			if(_title) _title.text = data.Title;
			_data = data;
			// Indices 0 to 4 match the progress, hero exp, VIP, energy and boost panels below. The
			// state's integer value selects the one to show.
			bool[] elementsToShow = new bool[5];

			// HeroHP shares the energy panel, so it is mapped to HeroEnergy's index.
			var state = data.State == ViewState.HeroHP ? (int)ViewState.HeroEnergy : (int) data.State;
			var isIndexInRange = elementsToShow.IsIndexInRange(state);
			if(isIndexInRange)
			elementsToShow[state] = true;
			
			// A state outside 0–4 hides every header panel and the other-process panel. The boosts
			// state also hides the other-process panel.
			if(_otherProcessPanel) _otherProcessPanel.SetActive(isIndexInRange && (data.State !=ViewState.Boosts));
			if(_progressWrapper) _progressWrapper.gameObject.SetActive(elementsToShow[0]);
			if(_heroExpWrapper) _heroExpWrapper.gameObject.SetActive(elementsToShow[1]);
			if(_VipWrapper) _VipWrapper.gameObject.SetActive(elementsToShow[2]);
			if(_heroEnergyWrapper) _heroEnergyWrapper.gameObject.SetActive(elementsToShow[3]);
			if(_boostView) _boostView.gameObject.SetActive(elementsToShow[4]);

			if (data.State == ViewState.HeroExp  && _heroExpWrapper)
			{
				_heroExpWrapper.SetContent(data);
			}
			if (data.State == ViewState.HeroEnergy || data.State == ViewState.HeroHP)
			{
				if (_heroEnergyWrapper)
				{
					_heroEnergyWrapper.SetContent(data);
				}
			}
			if(data.State == ViewState.ProgressBar && _progressWrapper)
			{
				_progressWrapper.SetContent(data, _data);
			}		
			if (data.State == ViewState.Vip && _VipWrapper)
			{
				_VipWrapper.SetContent(data);
			}
			if(data.State == ViewState.Boosts && _boostView)
			{
				_boostView.SetContent(data);
			}
			ReSortData(data);
			// When every row already matches by ID, level, quantity, selection and ownership, the
			// existing rows are kept.
			if (!NeedToUpdateList(data.ItemsData.ObjectsData)) return;
			// Current rows move to _useLessItems and are reparented under this view so GetItem can
			// reuse them.
			GetUseLessContent();
			if (addItemImmediate)
			{
				// Stops any lazy fill left from an earlier call, so two fills cannot append rows
				// at the same time.
				StopAllCoroutines();
				foreach (var itemData in data.ItemsData.ObjectsData)
				{
					if (itemData == null) continue;
					AddItem(itemData);
				}
				ClearUselessItems();
				return;
			}
			StopAllCoroutines();
			// Lazy path adds _itemCount rows (3) per frame from index 0. ToArray passes a copy, so
			// later changes to the list do not affect the running fill.
			StartCoroutine(AddItemsLazy(data.ItemsData.ObjectsData.ToArray(), 0, _itemCount));
		}
		public void TickHandler(float time, string timeFormatted)
		{
			if(!_data) return;
			if (_data.State == ViewState.ProgressBar && _progressWrapper)
			{
				// The slider and time text follow the tick only when the data has a
				// ProgressAction. The free button's visibility is polled on every tick.
				if(_data.ProgressAction != null)
				_progressWrapper.UpdateTimer(time, timeFormatted);
				
				if(_data.ShowFreeButtonHandler != null)
				_progressWrapper.SetActiveFreeButton = _data.ShowFreeButtonHandler();
			}
			if (_data.State == ViewState.Vip && _VipWrapper)
			{
				if (_data.ProgressAction != null)
				{
					_VipWrapper.UpdateTimer(time, timeFormatted);
				}
			}
			if (_data.State == ViewState.Boosts && _boostView)
			{
				if (_data.ProgressAction != null)
				{
					_boostView.UpdateTimer(time, timeFormatted);
				}
			}
		}
		public void GetUseLessContent()
		{
			_useLessItems.AddRange(_content);
			_content.Clear();
			foreach (var item in _useLessItems)
			{
				if(!item) continue;
				item.gameObject.SetParent(gameObject);
			}
		}
		public void ClearContent()
		{
			foreach (var item in _content)
			{
				if(!item) continue;
				item.APPLY_CLICK -= ApplyItem;
				PullObj(item);
			}
			_content.Clear();
		}		
		#endregion
		#region private
		private List<BuyAndUseObjectItemView> _content = new List<BuyAndUseObjectItemView>(), _useLessItems = new List<BuyAndUseObjectItemView>();

		private BuyAndUseObjectData _data;
		private Vector3 _itemsContainerPosition;
		private bool NeedToUpdateList(List<ObjectData> data)
		{
			// An empty side or a count mismatch forces a rebuild; for example, 4 items against 3
			// rows returns true at once.
			if (data.IsNullOrEmpty() || _content.IsNullOrEmpty() || data.Count != _content.Count) return true;
			for (var i = 0; i < data.Count; i++)
			{
				if (!data[i]) return true;
				if (!_content.IsIndexInRange(i)) return true;
				if (_content[i] == null || !_content[i].ObjectData) return true;
				if (data[i].ID != _content[i].ObjectData.ID || data[i].Level != _content[i].ObjectData.Level ||
				    data[i].Quantity != _content[i].ObjectData.Quantity || data[i].IsSelected != _content[i].ObjectData.IsSelected || data[i].IsBelongToPlayer != _content[i].ObjectData.IsBelongToPlayer) return true;
				
			}

			return false;
		}
		private IEnumerator AddItemsLazy(ObjectData[] collection, int index, int itemToAddPerIteration = 1)
		{
			if (collection.IsNullOrEmpty() || !collection.IsIndexInRange(index))
			{
				ClearUselessItems();
				yield break;
			}
			for (var i = index; i < index + itemToAddPerIteration; i++)
			{
				if (i >= collection.Length) break;
				AddItem(collection[i]);
			}
			index += itemToAddPerIteration;
			// Waits for the end of the frame, then either pools leftover rows or starts a new
			// coroutine for the next batch. For example, 7 items at 3 per batch add indices 0–2,
			// then 3–5, then 6, and index 9 ≥ 7 ends it.
			yield return _waiter;
			var isLastItem = index >= collection.Length;
			if (isLastItem)
			{
				ClearUselessItems();
			}
			else
			{
				StartCoroutine(AddItemsLazy(collection, index, itemToAddPerIteration));
			}
		}
		private void ClearUselessItems()
		{
			foreach (var item in _useLessItems)
			{
				if(!item) continue;
				item.APPLY_CLICK -= ApplyItem;
				PullObj(item);
			}
			this._useLessItems.Clear();
		}
		private void ReSortData(BuyAndUseObjectData data)
		{
			// Moves the item whose ID and level match data.Boost to the front. This changes the
			// caller's ObjectsData list in place.
			ObjectData boostData = null;
			if (data.Boost != null)
			{
				foreach (var objectData in data.ItemsData.ObjectsData)
				{
					if (objectData == null) continue;
					if (objectData.ID == data.Boost.id && objectData.Level == data.Boost.level)
					{
						boostData = objectData;
						break;
					}
				}
				if (boostData != null)
				{
					data.ItemsData.ObjectsData.Remove(boostData);
					data.ItemsData.ObjectsData.Insert(0, boostData);
				}
			}
		}
		private void AddItem(ObjectData itemData)
		{
			if(itemData == null) return;
			var itm = GetItem(itemData.Icon);
			if(!itm) return;
			itm.APPLY_CLICK += ApplyItem;
			itm.SetData(itemData, _data);
			_itemsContainer.gameObject.AddChild(itm.gameObject);
			_content.Add(itm);
		}
		private void ApplyItem(ObjectData data)
		{
			if (!data) return;
			foreach (var item in _content)
			{
				if(item == null || !item.ObjectData || item.ObjectData != data) continue;

				// Rows are matched by reference. Quantity never drops below zero, and the row is
				// redrawn even when it was already zero.
				if (item.ObjectData.Quantity > 0)
				{
					item.ObjectData.Quantity--;
				}
				item.SetData(item.ObjectData, _data);
			}
			_applyItem.Invoke(data);
		}
		#endregion
		private BuyAndUseObjectItemView GetItem(AsyncSprite sprite)
		{
			if(!_objectItem) return null;
			// Reuse order is a parked row with the same sprite, then the first parked row, then a
			// new pooled instance of _objectItem.
			if (_useLessItems.IsNullOrEmpty())
			{
				return GetObj(_objectItem);
			}
			foreach (var item in _useLessItems)
			{
				if(!item) continue;
				if (item.Image.GetSprite() == sprite)
				{
					_useLessItems.Remove(item);
					return item;
				}
			}

			if (!_useLessItems.IsNullOrEmpty())
			{
				var item = _useLessItems[0];
				_useLessItems.Remove(item);

				return item;
			}
			return GetObj(_objectItem);
		}
		private T GetObj<T>(T prefab) where T : Component
		{
			if(!prefab) return null;
			return prefab.GetInstance();
		}
		private void PullObj<T>(T obj) where T : Component
		{
			if(!obj) return;
			obj.PutInPool();
		}
		
		private WaitForEndOfFrame _waiter = new WaitForEndOfFrame();
		private int _itemCount = 3;
		
		private void Start()
		{
			if (_objectItem.transform.parent != null)
			{
				_objectItem.transform.parent.gameObject.SetActive(false);
			}
		}
	}
}
