/*
 * Shows a scrollable list of item views built from an ObjectData array and forwards item clicks to
 * listeners. SetData compares the new array with the stored one and rebuilds only on a change. It
 * first moves the current views into a spare list, then fills the list either at once or a few
 * items per frame in a coroutine. Views are taken from the spares before new instances are made,
 * and spares left unused are returned to the pool at the end. Clicks on owned or shop items change
 * the item's Quantity in place and refresh or remove its view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Pirates.Utilities;


namespace Pirates.ObjectsWindow {

	public class ScrollComponent :MonoBehaviour {
		/// <summary>
		/// Click listeners are stored here; the event's add and remove only pass the handler on to
		/// it.
		/// </summary>
		protected readonly OneListener<ObjectData> _OnObjectClick = new OneListener<ObjectData> ();
		public event Action<ObjectData> OnObjectClick {
			add {
				_OnObjectClick.Add (value);
			}
			remove {
				_OnObjectClick.Remove (value);
			}
		}

		#region Inspector
		[SerializeField]
		private Transform _contentWrapper;
		[SerializeField]
		private ObjView _prefab;
		[SerializeField]
		private bool _isShopScroll;
		[SerializeField]
		private ScrollRect _scrollRect;
		#endregion

		#region Properties
		public ISpriteManager SpriteManager {
			get;
			set;
		}
		public LocalizationManager LocalizationManager {
			get;
			set;
		}
		public ObjectWindowEntity ObjectWindowEntity {
			get;
			set;
		}
		public bool IsDataSet {
			get;
			set;
		}
		#endregion
		#region publicMethod
		/// <summary>
		/// With addItemImmediate false, the list is rebuilt over several frames, and inertia is
		/// turned off until the last item is added.
		/// </summary>
		public void SetData (ObjectData[] array, bool addItemImmediate = true) {
			if (!NeedToUpdate (array)) {
				return;
			}

			// Existing views become spares before _data is replaced, so AddItem can reuse them
			// through GetObject.
			SetUseLessItems ();
			_data = array;
            if (addItemImmediate)
            {
                StopAllCoroutines();
                if(_scrollRect) {
                    _scrollRect.inertia = true;
                }
                foreach (ObjectData obj in array)
                {
                    AddItem(obj);
                }

                RemoveUseLessObj();
                IsDataSet = true;
                // Only the immediate path sets the public IsDataSet; the lazy path sets only the
                // private flag, when its last step finishes.
                _isDataSet = true;
            }
            else {
				_isDataSet = false;
				// The content position is saved here and restored by AddItemsLazy once the list is
				// complete.
				_scrollPosition = _contentWrapper.localPosition;
				if(_scrollRect) {
					_scrollRect.inertia = false;
				}
				StopAllCoroutines();
				StartCoroutine (AddItemsLazy (array, 0, _frameCount));
			}
		}
		public void SetActive(bool flag) {
			if(this.gameObject.activeSelf != flag)
				this.gameObject.SetActive(flag);
		}

		public void ResetScrollPosition() {
			if(_contentWrapper) {
				_contentWrapper.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Pools every current view and any spares but keeps _data, so SetData with the same array
		/// still returns early unless ResetData is called first.
		/// </summary>
		public void CleanContent () {
			if (_content.IsNullOrEmpty ()) {
				return;
			}
			foreach (ObjView obj in _content) {
				if (obj == null) {
					continue;
				}
				obj.CleanChestsView ();
                obj.OnItemClick -= OnItemClick;
                PullObj(obj);
			}
			_content.Clear ();
			RemoveUseLessObj ();
		}
        
        /// <summary>
        /// An empty stored array makes NeedToUpdate return true, so the next SetData always
        /// rebuilds.
        /// </summary>
        public void ResetData()
        {
            _data = null;
        }
		#endregion

		/// <summary>
		/// Returns true when either array is null or empty, when the lengths differ, or when a lazy
		/// load has not finished. Otherwise every non-null new item must match some stored item on
		/// ID, Level and Quantity. Example: the same item with Quantity 3 stored and 2 incoming
		/// counts as a change.
		/// </summary>
		private bool NeedToUpdate (ObjectData[] array) {
			if (array.IsNullOrEmpty () ||
			    _data.IsNullOrEmpty () ||
			    array.Length != _data.Length ||
			    !_isDataSet) {
				return true;
			}

			ObjectData otherData = null;
			foreach (ObjectData data in array) {
				if (data == null) {
					continue;
				}

				otherData = null;
				foreach (ObjectData _otherData in _data) {
					if (_otherData == null) {
						continue;
					}
					if (_otherData.ID == data.ID &&
					    _otherData.Level == data.Level &&
					    _otherData.Quantity == data.Quantity) {
						otherData = _otherData;
						break;
					}
				}
				if (otherData == null) {
					return true;
				}
			}

			return false;
		}
        /// <summary>
        /// Views still in the spare list after a rebuild were not reused, so they are cleaned,
        /// unsubscribed and returned to the pool.
        /// </summary>
        private void RemoveUseLessObj()
        {
            foreach (ObjView obj in _useLessContent)
            {
                if (!obj)
                {
                    continue;
                }
                obj.CleanChestsView();
                obj.OnItemClick -= OnItemClick;
                obj.PutInPool();
            }
            _useLessContent.Clear();
        }

        private void SetUseLessItems()
        {
            _useLessContent.AddRange(_content);
            _content.Clear();
            foreach (ObjView obj in _useLessContent)
            {
                if (!obj)
                {
                    continue;
                }

                obj.OnItemClick -= OnItemClick;
                // Spares are moved off _contentWrapper so they no longer appear in the list while
                // they wait to be reused.
                obj.gameObject.SetParent(gameObject);
            }
        }
        private void ClearContent () {
			foreach (ObjView obj in _content) {
				if (!obj) {
					continue;
				}
				obj.CleanChestsView ();
                obj.OnItemClick -= OnItemClick;
                obj.PutInPool ();
			}
			_content.Clear ();
			_data = null;
		}
        int _frameCount = 3;
		/// <summary>
		/// Each step adds itemToAddPerIteration items starting at index, waits for the end of the
		/// frame, then starts a new coroutine for the rest. Example with 7 items and 3 per step:
		/// items 0–2, then 3–5, then 6, after which index is 9 and the list is finalized.
		/// </summary>
		private IEnumerator AddItemsLazy (ObjectData[] collection, int index,int itemToAddPerIteration = 1) {
			// An empty collection or an index past the end finishes at once: spares are pooled and
			// the scroll state is restored.
			if (collection.IsNullOrEmpty () || 
			    !collection.IsIndexInRange(index)) {
				RemoveUseLessObj ();
				_isDataSet = true;
				_contentWrapper.localPosition = _scrollPosition;
				if(_scrollRect) {
					_scrollRect.inertia = true;
				}
				yield break;
			}


            for (int i = index; i < index + itemToAddPerIteration; i++)
            {
                if (i >= collection.Length)
                {
                    break;
                }
                AddItem(collection[i]);
            }
            index += itemToAddPerIteration;
            yield return _waiter;

            bool isLastItem = index >= collection.Length;
            if (isLastItem) {
                RemoveUseLessObj ();
                _isDataSet = true;
				_contentWrapper.localPosition = _scrollPosition;
				if(_scrollRect) {
					_scrollRect.inertia = true;
				}
			} else {
				StartCoroutine (AddItemsLazy (collection, index,itemToAddPerIteration));
			}
		}
		private void AddItem (ObjectData data) {
			if (data == null) {
				return;
			}
			// The sprite is written back onto the data object, so GetObject can match it against
			// spare views.
			data.Icon = SpriteManager.GetSprite (data.ImageID);
			ObjView item = GetObject (data.Icon);
			if (item == null) {
				return;
			}

			_content.Add (item);
			item.transform.SetParent (_contentWrapper, false);
			item.transform.localScale = Vector3.one;

			SetItemData (item, data);

		}
		/// <summary>
		/// A spare whose icon already shows the same sprite is preferred, then any other spare, and
		/// only then a new instance from the prefab. Removing inside the loop is followed at once
		/// by a return.
		/// </summary>
		private ObjView GetObject (AsyncSprite sprite) {

			ObjView viewPrefab = _prefab;

			if (!viewPrefab) {
				return null;
			}
			if (_useLessContent.IsNullOrEmpty ()) {
				return GetObj (viewPrefab);
			}
			foreach (ObjView obj in _useLessContent) {
				if (!obj) {
					continue;
				}
				if (obj.Icon.GetSprite () == sprite) {
					_useLessContent.Remove (obj);
					return obj;
				}
			}

			if (!_useLessContent.IsNullOrEmpty ()) {

				foreach (ObjView obj in _useLessContent) {
					if (!obj) {
						continue;
					}
					_useLessContent.Remove (obj);

					return obj;
				}
			}

			return GetObj (viewPrefab);
		}
		private T GetObj<T> (T prefab) where T : Component {
			if (!prefab) {
				return null;
			}
			return prefab.GetInstance ();
		}
		private void PullObj<T> (T obj) where T : Component {
			if (!obj) {
				return;
			}

			obj.PutInPool ();
		}
		private void SetItemData (ObjView item, ObjectData data) {

			if (item == null ||
			    data == null) {
				return;
			}

            item.ObjectWindowEntity = ObjectWindowEntity;
            item.LocalizationManager = LocalizationManager;
            item.SpriteManager = SpriteManager;
			item.ObjectData = data;

            // Each call adds the click handler again, so callers that reuse a view must have
            // unsubscribed it first.
            item.OnItemClick += OnItemClick;
            item.gameObject.SetActive(true);
            // Owned items fill MyObjView fields and other items fill ShopObjView fields. A shop
            // scroll also fills the shop fields for owned items. The apply button shows only when
            // Quantity is above zero and the item is usable.
            if (data.IsBelongToPlayer) {
				MyObjView myView = item as MyObjView;
				if (myView != null) {
					myView.IsAbleToUse = data.IsAbleToUse;
					myView.Message = data.Message;
				}
			} else {
				ShopObjView shopView = item as ShopObjView;
				if (shopView != null) {
					shopView.SetCost (data.Coast);
					shopView.SetActiveApplyButton = data.Quantity > 0 && data.IsAbleToUse;
				}
			}

			if (_isShopScroll) {
				ShopObjView shopView = item as ShopObjView;
				if (shopView != null) {
					shopView.SetCost (data.Coast);
					shopView.SetActiveApplyButton = data.Quantity > 0 && data.IsAbleToUse;
				}
			}
            if (data.Bonuses == null || data.Bonuses.Length == 0)
            {
                item.DisableInfoWrapper();
            }
            else
            {
                item.AddBonuses(data);
            }
		}

		/// <summary>
		/// The implicit bool conversion on ObjectData makes this a null check. Quantities are
		/// updated before outside listeners are called.
		/// </summary>
		private void OnItemClick (ObjectData obj) {

			if (!obj) {
				return;
			}
			OnItemClickHandler (obj);

			_OnObjectClick.Invoke (obj);
		}
		/// <summary>
		/// Three cases. A simple owned item outside the shop loses one unit, and at zero its view
		/// and data entry are removed (Quantity 1 becomes 0, so it disappears). A simple owned item
		/// in the shop loses one unit and is redrawn. A non-owned item in the shop gains one unit.
		/// Views are found by reference equality of ObjectData.
		/// </summary>
		private void OnItemClickHandler(ObjectData obj) {
			bool isSimpleItem = IsSimpleItem (obj);
			if(isSimpleItem && !_isShopScroll && obj.IsBelongToPlayer) {
				if (obj.Quantity > 0) {
					obj.Quantity -= 1;
				}

				ObjView view = _content.Find (x => x.ObjectData == obj);

				if (obj.Quantity == 0) {
					if(view) {
						view.CleanChestsView ();
                        view.OnItemClick -= OnItemClick;
                        view.PutInPool ();
						_content.Remove (view);
					}
					List<ObjectData> list = _data.ToList ();
					list.Remove (obj);
					_data = list.ToArray ();
				} else {
					SetItemData (view, obj);
				}
			}else if(isSimpleItem && _isShopScroll && obj.IsBelongToPlayer) {
				if (obj.Quantity > 0) {
					obj.Quantity -= 1;
				}
				ObjView view = _content.Find (x => x.ObjectData == obj);
				SetItemData (view, obj);
			} else if(_isShopScroll && !obj.IsBelongToPlayer) {
				obj.Quantity++;
				ObjView view = _content.Find (x => x.ObjectData == obj);
				SetItemData (view, obj);
			}
		}
        /// <summary>
        /// Returns false for the nine action types listed and true for every other type.
        /// </summary>
        public bool IsSimpleItem(ObjectData obj)
        {
            if(obj.ActionType == global::Types.ItemActionType.ChangeHeroImage ||
                obj.ActionType == global::Types.ItemActionType.ChangeHeroName ||
                obj.ActionType == global::Types.ItemActionType.ChangeUserName ||
                obj.ActionType == global::Types.ItemActionType.ChangeUserIcon ||
                obj.ActionType == global::Types.ItemActionType.ChangeBaseName ||
                obj.ActionType == global::Types.ItemActionType.ChangeBaseSkin ||
                obj.ActionType == global::Types.ItemActionType.ResetSkills ||
                obj.ActionType == global::Types.ItemActionType.ExpansionHeroEquipment ||
                obj.ActionType == global::Types.ItemActionType.HeroHP)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// Views currently shown in _contentWrapper.
		/// </summary>
		private List<ObjView> _content = new List<ObjView> ();
		/// <summary>
		/// Views removed from the list and waiting to be reused or pooled.
		/// </summary>
		private List<ObjView> _useLessContent = new List<ObjView> ();
		private ObjectData[] _data;
		private bool _isDataSet;
		private readonly WaitForEndOfFrame _waiter = new WaitForEndOfFrame ();
		private Vector3 _scrollPosition;
	}
}
