/*
 * Window view that shows one main crafting item, a fixed list of item cells, and selection labels.
 * SetData fills the main cell and then the list cells from a ThingsCraftItemsWindowEntity. Each
 * filled cell's click is routed through OnClickItem, which raises OnItemClick with that cell's id
 * and level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class ThingsCraftItemsWindowView : BaseWindowView, IDisposable
	{
		#region Private Properties
		[SerializeField]
		private ThingsCraftItemView _mainItem = null;

		[SerializeField]
		private List<ThingsCraftItemView> _items = null;


		[SerializeField]
		private Text _selectTitleLabel = null;

		[SerializeField]
		private Text _selectDescriptionLabel = null;
		#endregion

		#region Public Properties
		public string SelectTitleLabel
		{
			get
			{
				if (_selectTitleLabel != null)
				{
					return _selectTitleLabel.text;
				}
				return string.Empty;
			}
			set
			{
				if (_selectTitleLabel != null)
				{
					_selectTitleLabel.text = value;
				}
			}
		}

		public string SelectDescriptionLabel
		{
			get
			{
				if (_selectDescriptionLabel != null)
				{
					return _selectDescriptionLabel.text;
				}
				return string.Empty;
			}
			set
			{
				if (_selectDescriptionLabel != null)
				{
					_selectDescriptionLabel.text = value;
				}
			}
		}

		private readonly OneListener<int, int> _onItemClick = new OneListener<int, int>();

		public event Action<int, int> OnItemClick
		{
			add { _onItemClick.Add(value); }
			remove { _onItemClick.Remove(value); }
		}
		#endregion

		public void SetData(ThingsCraftItemsWindowEntity data)
		{
			SetMain(data.mainItem);
			SetItems(data.items);
		}

		public void Dispose()
		{
		}

		private void SetMain(ThingsCraftItemEntity data)
		{
			if (_mainItem != null)
			{
				_mainItem.SetData(data);
			}
		}

		/// <summary>
		/// Fills cells by index. With 5 entries and 3 cells, entries 3 and 4 find no cell and are
		/// skipped. With 2 entries and 3 cells, the third cell keeps whatever it showed before.
		/// </summary>
		private void SetItems(List<ThingsCraftItemEntity> data)
		{
			for(int i = 0; i < data.Count; i++)
			{
				var item = _items.ElementAtOrDefault(i);
				if (item != null)
				{
					item.SetData(data.ElementAt(i));
					// Runs on every SetData call for each filled cell.
					item.OnClick += OnClickItem;

				}
			}
		}

		private void OnClickItem(int id, int level)
		{
			_onItemClick.Invoke(id, level);
		}
	}
}
