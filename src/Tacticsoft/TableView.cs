// Stand-in for the Tacticsoft table view, the outside list library behind the project's own ITableView interfaces
// beside this file: only the members the game calls. Setting DataSource loads the table: the data source gives a
// cell for each row, and the cells are placed in row order under the scroll view's content. The cells of the
// previous load go back to a pool per cell type and key, where Get finds them again; Create makes a new cell from
// the cell prefab of that type, loaded by the type's name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Tacticsoft
{
	public class TableView : MonoBehaviour, ITableView
	{
		private readonly Dictionary<ITableViewCell, string> _keys = new Dictionary<ITableViewCell, string>();
		private readonly List<ITableViewCell> _visibleCells = new List<ITableViewCell>();
		private readonly List<ITableViewCell> _pooledCells = new List<ITableViewCell>();
		private ITableViewDataSource _dataSource;

		public ITableViewDataSource DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				ReloadData();
			}
		}

		private Transform Content
		{
			get
			{
				var scrollRect = GetComponent<ScrollRect>();
				return scrollRect != null && scrollRect.content != null ? scrollRect.content : transform;
			}
		}

		public void ReloadData()
		{
			foreach (var cell in _visibleCells)
			{
				if (cell as Component != null)
				{
					cell.gameObject.SetActive(false);
					_pooledCells.Add(cell);
				}
			}
			_visibleCells.Clear();

			var rows = _dataSource == null ? 0 : _dataSource.GetNumberOfRowsForTableView(this);
			for (var row = 0; row < rows; row++)
			{
				var cell = _dataSource.GetCellForRowInTableView(this, row);
				if (cell == null)
				{
					continue;
				}

				_pooledCells.Remove(cell);
				cell.transform.SetParent(Content, false);
				cell.transform.SetAsLastSibling();
				cell.gameObject.SetActive(true);
				var extendedCell = cell as IExtendedTableViewCell;
				if (extendedCell != null)
				{
					extendedCell.Row = row;
				}
				_visibleCells.Add(cell);
			}
		}

		public ITableViewCell Get(Type type)
		{
			return Get(type, null);
		}

		public T Get<T>(string key) where T : ITableViewCell
		{
			return (T)Get(typeof(T), key);
		}

		public T Get<T>() where T : ITableViewCell
		{
			return (T)Get(typeof(T), null);
		}

		public ITableViewCell Create(Type type)
		{
			return Create(type, null);
		}

		public T Create<T>(string key) where T : Component, ITableViewCell
		{
			return (T)Create(typeof(T), key);
		}

		public T Create<T>() where T : Component, ITableViewCell
		{
			return (T)Create(typeof(T), null);
		}

		private ITableViewCell Get(Type type, string key)
		{
			foreach (var cell in _pooledCells)
			{
				if (cell.GetType() == type && _keys[cell] == key && cell as Component != null)
				{
					_pooledCells.Remove(cell);
					return cell;
				}
			}
			return null;
		}

		private ITableViewCell Create(Type type, string key)
		{
			var prefab = (Component)Resources.Load(type.Name, type);
			var cell = (ITableViewCell)((GameObject)Instantiate(prefab.gameObject, Content)).GetComponent(type);
			_keys[cell] = key;
			return cell;
		}
	}

	public class ExtendedTableView : TableView
	{
		// The height a cell's own layout asks for: its layout group's preferred height, else its rect's height.
		public static float CalculateLayoutHeight(LayoutElement layoutElement)
		{
			var group = layoutElement.GetComponent<LayoutGroup>();
			return group != null ? group.preferredHeight : ((RectTransform)layoutElement.transform).rect.height;
		}
	}

	[Serializable]
	public class ExtendedTableViewCellDimensionChangedEvent : UnityEvent<int>
	{
	}
}
