/*
 * Holds the entity list for one post tab and acts as storage for a DynamicList, which asks for the
 * row count, pooled row views and row refreshes through ChildCount, GetItem and UpdateItem. Click
 * and check events from row views are passed on through single-listener wrappers to subscribers
 * such as the tab mediator. Row indices from callers index straight into the backing list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MVC;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class PostTabView : MonoBehaviour, IDisposable, IStore
	{
		[SerializeField] private ScrollRect _scrollRect;
		[SerializeField] private DynamicList _dynamicList;

		private readonly OneListener<PostItemEntity> _itemClick = new OneListener<PostItemEntity>();
		private readonly OneListener<PostItemEntity> _itemCheck = new OneListener<PostItemEntity>();
		private readonly OneListener _checkedChanged = new OneListener();

		List<PostItemEntity> _dataList = new List<PostItemEntity>();

		public event Action<PostItemEntity> ItemClick
		{
			add
			{
				_itemClick.Add(value);
			}
			remove
			{
				_itemClick.Remove(value);
			}
		}

		public event Action<PostItemEntity> ItemCheck
		{
			add
			{
				_itemCheck.Add(value);
			}
			remove
			{
				_itemCheck.Remove(value);
			}
		}

		public event Action CheckedChanged
		{
			add
			{
				_checkedChanged.Add(value);
			}
			remove
			{
				_checkedChanged.Remove(value);
			}
		}

		public event Action<int, float> CHANGE_HEIGHT;

		/// <summary>
		/// Reattaches this view as storage on every call; ReloadData runs only when reload is true.
		/// </summary>
		public void UpdateContent(List<PostItemEntity> items, bool reload = false)
		{
			_dataList.Clear();
			_dataList.AddRange(items);
			_dynamicList.Storage = this;
			if (reload)
			{
				_dynamicList.ReloadData();
			}
		}

		public void AddItem(PostItemEntity summary)
		{
			if (summary == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// Inserting at index 0 shifts every existing row down by one, which is why the whole
			// list is reloaded.
			_dataList.Insert(0, summary);
			_dynamicList.ReloadData();
		}

		/// <summary>
		/// Each row must be a valid index into the backing list; its entity is updated in place and
		/// its row view is refreshed.
		/// </summary>
		public void UpdateSelected(List<int> rows, bool value)
		{
			foreach (var row in rows)
			{
				var data = _dataList[row];
				if (data != null)
				{
					data.Selected = value;
				}
				_dynamicList.UpdateItemContent(row, false);
			}
		}

		public void Read(List<int> rows)
		{
			foreach (var row in rows)
			{
				var data = _dataList[row];
				if (data != null)
				{
					data.UnreadEnable = false;
					data.Selected = false;
				}
				_dynamicList.UpdateItemContent(row, false);
			}
		}

		public void ClearScroll()
		{
			_dynamicList.ClearAll();
		}

		public int ChildCount()
		{
			return _dataList.Count;
		}

		/// <summary>
		/// Takes a view from the pool and attaches this view's click and check handlers before
		/// setting its data and row.
		/// </summary>
		public IDynamicScrollItem GetItem(int row)
		{
			var data = _dataList[row];
			if (data == null)
			{
				Log.Exception(new NullReferenceException());
				return null;
			}
			var result = _dynamicList.GetPoolObject<PostWindowItemView>();
			result.OnClick += OnClick;
			result.OnCheck += OnCheck;
			result.SetData(data);
			result.Row = row;
			return result;
		}

		public void UpdateItem(int row, IDynamicScrollItem item)
		{
			var data = _dataList[row];
			if (data == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// An item that is not a PostWindowItemView is left untouched.
			var dynamicScrollItemView = item as PostWindowItemView;
			if(dynamicScrollItemView != null)
			{
				dynamicScrollItemView.SetData(data);
			}
		}

		public void Dispose()
		{
			_dataList.Clear();
			ClearScroll();
		}

        public void InvokeChekedChanged()
        {
        	_checkedChanged.Invoke();
        }

		private void OnClick(PostItemEntity data)
		{
			_itemClick.Invoke(data);
		}
		
		private void OnCheck(PostItemEntity data)
		{
			_itemCheck.Invoke(data);
		}
	}
}
