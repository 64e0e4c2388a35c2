/*
 * Lays out the training queue as one item view per unit id and level, keyed by Int2HashCode of
 * that pair. Views whose count drops to 0 are parked under a pool object and reused when the same
 * id and level return, instead of being destroyed. Remove clicks on an item change its count,
 * update the view and are raised again through REMOVE_ITEM. Initialize must come first, because
 * new views read the sprite manager and unit records.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Pirates.Records;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public class CreateUnitQueueContainerView : MonoBehaviour
	{
		public event Action<CreateUnitItemData> REMOVE_ITEM
		{
			add { _onRemoveItem.Add(value); }
			remove { _onRemoveItem.Remove(value); }
		}

		[SerializeField]
		private GameObject _scrollItemPrefab = null;
		[SerializeField]
		private HorizontalLayoutGroup _container = null;
		[SerializeField]
		private GameObject _pool = null;
		[SerializeField]
		private LayoutElement _layoutElement = null;

		private ISpriteManager _spriteManager;
		private UnitRecordMap _unitRecord;
		/// <summary>
		/// Visible and parked views by key; each move takes a view out of one dictionary and adds
		/// it to the other.
		/// </summary>
		private Dictionary<int, CreateUnitQueueItemView> _collection = new Dictionary<int, CreateUnitQueueItemView>();
		private Dictionary<int, CreateUnitQueueItemView> _poolItems = new Dictionary<int, CreateUnitQueueItemView>();
		private readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();

		

		public void Initialize(UnitRecordMap unitRecord, ISpriteManager spriteManager)
		{
			_unitRecord = unitRecord;
			_spriteManager = spriteManager;
			_collection.Clear();
			CenterQueueContainer();
		}

		/// <summary>
		/// Sets the layout's minimum width to the width of the root transform's RectTransform.
		/// </summary>
		public void CenterQueueContainer()
		{
			_layoutElement.minWidth = transform.root.GetComponent<RectTransform>().rect.width;
		}

		public Dictionary<int, CreateUnitQueueItemView> Collection
		{
			get { return _collection; }
		}

		public void AddItem(CreateUnitItemData item)
		{
			// An existing visible view gets the new count, a pooled view is moved back, and
			// otherwise a new one is made from the prefab; moved and new views go first in the
			// row.
			int itemHash = Int2HashCode.GetHashCode(item.id, item.level);
			CreateUnitQueueItemView queueItemContainerView = _collection.GetValue(itemHash);
			if (queueItemContainerView != null)
			{
				queueItemContainerView.SetCount(item);
			}
			else
			{
				queueItemContainerView = _poolItems.GetValue(itemHash);
				if (queueItemContainerView != null)
				{
					_poolItems.Remove(itemHash);
					_collection.Add(itemHash, queueItemContainerView);
					queueItemContainerView.SetCount(item);
					queueItemContainerView.transform.SetParent(_container.transform, false);
					queueItemContainerView.transform.SetAsFirstSibling();
					queueItemContainerView.transform.localScale = Vector3.one;
				}
				else
				{
					queueItemContainerView = Instantiate(_scrollItemPrefab).GetComponent<CreateUnitQueueItemView>();
					queueItemContainerView.Initialize(item.id,item.level);
					
					queueItemContainerView.SetIcon(_spriteManager.GetSprite(_unitRecord.GetById(item.id).GetLevelInfo(item.level).prefabInfo));
					// Only newly made views subscribe, so a pooled view keeps its earlier handlers
					// and is not subscribed twice.
					queueItemContainerView.REMOVE_ITEM += OnRemoveItem;
					queueItemContainerView.REMOVE_GROUP += OnRemoveGroup;
					queueItemContainerView.SetCount(item);
					queueItemContainerView.transform.SetParent(_container.transform, false);
					queueItemContainerView.transform.SetAsFirstSibling();
					queueItemContainerView.transform.localScale = Vector3.one;
					
					_collection.Add(itemHash, queueItemContainerView);
				}
			}
		}

		public void RemoveItem(CreateUnitItemData item)
		{
			int itemHash = Int2HashCode.GetHashCode(item.id, item.level);
			CreateUnitQueueItemView queueItemContainerView = _collection.GetValue(itemHash);
			if (queueItemContainerView != null)
			{
				// A count of 0 parks the view in the pool, and any other count just updates it;
				// unknown keys are ignored.
				if (item.count == 0)
				{
					_collection.Remove(itemHash);
					_poolItems.Add(itemHash, queueItemContainerView);
					queueItemContainerView.transform.SetParent(_pool.transform, false);
				}
				else
				{
					queueItemContainerView.SetCount(item);
				}
			}
		}

		/// <summary>
		/// Group removal sets the count to 0 and single removal subtracts 1 on the item object
		/// itself before raising the event, so listeners see the new count.
		/// </summary>
		void OnRemoveGroup(CreateUnitItemData item)
		{
			item.count = 0;
			RemoveItem(item);
			_onRemoveItem.Invoke(item);
		}

		void OnRemoveItem(CreateUnitItemData item)
		{
			item.count--;
			RemoveItem(item);
			_onRemoveItem.Invoke(item);
		}

		/// <summary>
		/// Parks every visible view after unlocking it, then empties the visible set.
		/// </summary>
		public void Clear()
		{
			foreach (var queueItem in _collection)
			{
				queueItem.Value.UnlockItem();
				_poolItems.Add(queueItem.Key, queueItem.Value);
				queueItem.Value.transform.SetParent(_pool.transform, false);
			}

			_collection.Clear();
		}
	}
}
