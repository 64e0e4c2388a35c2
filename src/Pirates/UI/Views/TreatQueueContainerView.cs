/*
 * Keeps the horizontal strip of queued treatment items, with one view per unit id and level.
 * AddItem updates a shown view, revives a pooled one or instantiates a new one, while RemoveItem
 * and Clear park views in a pool instead of destroying them. Remove clicks on an item change its
 * count, update the strip and are forwarded through REMOVE_ITEM.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Pirates.Records;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views {
	public class TreatQueueContainerView : MonoBehaviour {
		[SerializeField]
		private GameObject _scrollItemPrefab;

		[SerializeField]
		private HorizontalLayoutGroup _container;
		
		[SerializeField]
		private GameObject _pool;

		[SerializeField]
		private LayoutElement _layoutElement;

		private ISpriteManager _spriteManager;
		private UnitRecordMap _unitRecord;

		private readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();
		public event Action<CreateUnitItemData> REMOVE_ITEM {
			add {
				_onRemoveItem.Add(value);
			}
			remove {
				_onRemoveItem.Remove(value);
			}
		}
		
		/// <summary>
		/// Both maps are keyed by Int2HashCode of id and level, and a view is kept in only one map
		/// at a time, shown or pooled.
		/// </summary>
		private Dictionary<int, CreateUnitQueueItemView> _collection = new Dictionary<int, CreateUnitQueueItemView>();
		private Dictionary<int, CreateUnitQueueItemView> _poolItems = new Dictionary<int, CreateUnitQueueItemView>();
		
		public void Initialize(UnitRecordMap unitRecord, ISpriteManager spriteManager) {
			_unitRecord = unitRecord;
			_spriteManager = spriteManager;

			_collection.Clear();

			CenterQueueContainer();
		}

		public void CenterQueueContainer(){
			// Makes the strip at least as wide as the root RectTransform, measured at the time of
			// the call.
			_layoutElement.minWidth = transform.root.GetComponent<RectTransform>().rect.width;
		}

		public Dictionary<int, CreateUnitQueueItemView> Collection {
			get {
				return _collection;
			}
		}

		/// <summary>
		/// A null from GetValue means there is no entry. New and revived views are placed as the
		/// first sibling, so the most recently added item appears at the start of the layout.
		/// </summary>
		public void AddItem(CreateUnitItemData item) {
			var id = Int2HashCode.GetHashCode(item.id, item.level);

			var itemView = _collection.GetValue(id);
			
			if (itemView != null) {
				itemView.SetCount(item);
				return;
			}

			itemView = _poolItems.GetValue(id);

			if (itemView != null) {
				_poolItems.Remove(id);
				_collection.Add(id, itemView);

				itemView.SetCount(item);
				itemView.transform.SetParent(_container.transform, false);
				itemView.transform.SetAsFirstSibling();
				itemView.transform.localScale = Vector3.one;
				return;
			}
			
			itemView = Instantiate(_scrollItemPrefab)
				.GetComponent<CreateUnitQueueItemView>();

			itemView.Initialize(item.id, item.level);
			
			itemView.SetIcon(
				_spriteManager.GetSprite(
				_unitRecord.GetById(item.id).GetLevelInfo(item.level).prefabInfo));

			// Subscribed once, at creation. Pooled views keep these handlers, so a revived view
			// needs no new subscription.
			itemView.REMOVE_ITEM += OnRemoveItem;
			itemView.REMOVE_GROUP += OnRemoveGroup;

			itemView.SetCount(item);

			itemView.transform.SetParent(_container.transform, false);
			itemView.transform.SetAsFirstSibling();
			itemView.transform.localScale = Vector3.one;
			_collection.Add(id, itemView);
		}

		public void RemoveItem(CreateUnitItemData item) {
			var id = Int2HashCode.GetHashCode(item.id, item.level);

			var itemView = _collection.GetValue(id);
			if (itemView != null) {
				// A count of 0 parks the view in the pool, and any other count just updates it. An
				// id that is not shown is ignored.
				if (item.count == 0) {
					_collection.Remove(id);
					_poolItems.Add(id, itemView);
					
					itemView.transform.SetParent(_pool.transform, false);
				}
				else {
					itemView.SetCount(item);
				}
			}
		}

		private void OnRemoveGroup(CreateUnitItemData item){
			item.count = 0;
			RemoveItem(item);
			_onRemoveItem.Invoke(item);
		}

		private void OnRemoveItem(CreateUnitItemData item){
			// Decrements the caller's item before forwarding it. A count of 3 becomes 2 and the
			// view updates; a count of 1 becomes 0 and the view goes to the pool.
			item.count -= 1;
			RemoveItem(item);
			_onRemoveItem.Invoke(item);
		}

		public void Clear() {
			foreach (var kvp in _collection) {
				kvp.Value.UnlockItem();
				_poolItems.Add(kvp.Key, kvp.Value);
				kvp.Value.transform.SetParent(_pool.transform, false);
			}
			_collection.Clear();
		}
	}
}
