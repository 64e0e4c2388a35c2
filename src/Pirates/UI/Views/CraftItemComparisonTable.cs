/*
 * Fills the comparison table of a craft item: the chance table's titles and values, and one row
 * per buff key, taken from a pool through the buff item prefab. SetData clears the previous rows
 * before it makes new ones, and info clicks on rows are raised again through OnClickInfo. Dispose
 * drops subscribers and returns rows to the pool.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public class CraftItemComparisonTable : MonoBehaviour
	{
		[SerializeField] private VerticalLayoutGroup _container;
		[SerializeField] private CharacteristicsTableItemView _buffItem;
		[SerializeField] private CharacteristicsTableItemTitleView _сhanceTitle;
		[SerializeField] private CharacteristicsTableItemInfoView _сhanceTable;
		[SerializeField] private CharacteristicsTableItemTitleView _buffTitle;

		private Transform _containerTransform;
		private readonly OneListener<int> _onClickInfo = new OneListener<int>();

		public event Action<int> OnClickInfo
		{
			add { _onClickInfo.Add(value);	}
			remove { _onClickInfo.Remove(value);	}
		}

		private void Awake()
		{
			_containerTransform = _container.transform;
		}

		public PrefabPoolFactory Factory { get; set; }

		public void SetBestChance(int id, string value)
		{
			// Sets text cell id of the chance table. CraftItemView calls this once per best-chance
			// entry and uses the array index as the id.
			_сhanceTable.SetTextValue(id, value);
		}

		public void SetData(CraftItemInfo data)
		{
			_сhanceTitle.SecondTitle = data.ChanceSecondTitle;
			
			_сhanceTable.Title = data.ChanceTitle;
			_сhanceTable.EnableInfo = false;
			
			_buffTitle.Title = data.BuffTitle;
			_buffTitle.SecondTitle = data.BuffSecondTitle;

			int index = 0;
			Clear();
			foreach (int key in data.Buffs.Keys)
			{
				CharacteristicsTableItemView item = _buffItem.GetInstance<CharacteristicsTableItemView>();
				item.transform.SetParent(_containerTransform, false);
				_items.Add(item);

				Dictionary<int, string> values = null;
				// Key 0 still gets a row but no lookup, so that row stays without a title, values
				// or click handling.
				if (key != 0)
				{
					data.Buffs.TryGetValue(key, out values);
				}
				if (values != null)
				{
					// values[0] serves as the row title. With index 0, values[1] is written as the
					// text at position 0.
					item.Title = values[0];
					item.SetValues(values);
					item.SetTextValue(index, values[index + 1]);
					item.OnClickInfo += OnClickInfoHandler;
				}
			}

		}

		public void Dispose()
		{
			_onClickInfo.RemoveAll();
			Clear();
		}

		private void Clear()
		{
			foreach (var item in _items)
			{
				// Rows that are already destroyed compare equal to null in Unity and are skipped
				// before Dispose and PutInPool.
				if (item == null)
				{
					continue;
				}
				item.Dispose();
				item.PutInPool();
			}
			_items.Clear();
		}

		private readonly List<CharacteristicsTableItemView> _items = new List<CharacteristicsTableItemView>();

		private void OnClickInfoHandler(int value)
		{
			_onClickInfo.Invoke(value);
		}
		
		private void OnDestroy()
		{
			Dispose();
		}
	}
}
