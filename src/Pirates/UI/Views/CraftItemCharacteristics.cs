/*
 * Shows one craftable item's requirement list with its info and create buttons, and passes their
 * clicks outward as events that carry ints. SetData stores the item's Id and rebuilds the
 * requirement rows. It reuses existing rows and takes extra ones from, or returns them to, the
 * Factory pool, so Factory must be set before SetData. Button clicks raise events with this view's
 * Id, while row clicks pass on the row's own value. Dispose and OnDestroy both return the rows to
 * the pool and drop all subscribers.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public class CraftItemCharacteristics : MonoBehaviour
	{
		[SerializeField] private Image _image;
		[SerializeField] private Text _title;
		[SerializeField] private VerticalLayoutGroup _container;
		[SerializeField] private CraftItemCharacteristic _requirementPrefab;
		[SerializeField] private Button _buttonInfo;
		[SerializeField] private Button _buttonCreate;

		private Transform _containerTransform;
		private readonly OneListener<int> _onClickInfo = new OneListener<int>();
		private readonly OneListener<int> _onClickCreation = new OneListener<int>();
		private readonly OneListener<int> _onClickInfoCharacteristic = new OneListener<int>();
		private readonly OneListener<int> _onClickAddCharacteristic = new OneListener<int>();

		public event Action<int> OnClickItemInfo
		{
			add	{ _onClickInfo.Add(value);	}
			remove { _onClickInfo.Remove(value);	}
		}

		public event Action<int> OnClickCreation
		{
			add { _onClickCreation.Add(value);	}
			remove { _onClickCreation.Remove(value);	}
		}

		public event Action<int> OnClickInfoCharacteristic
		{
			add { _onClickInfoCharacteristic.Add(value);	}
			remove { _onClickInfoCharacteristic.Remove(value);	}
		}
		
		public event Action<int> OnClickAddCharacteristic
		{
			add { _onClickAddCharacteristic.Add(value);	}
			remove { _onClickAddCharacteristic.Remove(value);	}
		}

		private void Awake()
		{
			_containerTransform = _container.transform;
		}

		private void OnEnable()
		{
			// Listeners are added on enable and removed on disable, so a disabled view raises no
			// click events.
			UIUtils.AddClickListener(_buttonInfo, OnClickInfoHandler);
			UIUtils.AddClickListener(_buttonCreate, OnClickCreationHandler);
		}

		private void OnDisable()
		{
			UIUtils.RemoveClickListener(_buttonInfo, OnClickInfoHandler);
			UIUtils.RemoveClickListener(_buttonCreate, OnClickCreationHandler);
		}

		public void SetData(CraftItemInfo data)
		{
			Id = data.Id;
			CreateItems(data);
		}

		[SerializeField]
		public int Id { get; set; }

		public string Title
		{
			get
			{
				if (_title != null)
				{
					return _title.text;
				}
				return string.Empty;
			}
			set
			{
				if (_title != null)
				{
					_title.text = value;
				}
			}
		}

		public PrefabPoolFactory Factory { get; set; }

		private void CreateItems(CraftItemInfo data)
		{
			int i = 0;
			for (; i < data.RequirementInfos.Count; i++)
			{
				CraftItemCharacteristic item;
				// Rows beyond the current pool size are made from the prefab and parented without
				// keeping their world position. For example, with 2 rows held and 4 requirements,
				// rows 0 and 1 are reused and rows 2 and 3 are created.
				if (i >= _items.Count)
				{
					item = Factory.Instantiate<CraftItemCharacteristic>(_requirementPrefab.gameObject);
					item.transform.SetParent(_containerTransform, false);
					_items.Add(item);
				}
				else
				{
					item = _items[i];
				}
				RequirementItemInfo info = data.RequirementInfos[i];
				// A null requirement leaves the row's previous label, image and condition state in
				// place.
				if (info != null)
				{
					item.Id = info.Id;
					item.Label = info.Name + " " + info.ValueString;
					item.Image = info.Icon;
					item.HasCondition = true;
					item.ConditionDone = info.IsValide;
				}
				item.OnClickInfo += OnClickInfoCharacteristicHandler;
				item.OnClickPlus += OnClickAddCharacteristicHandler;
			}
			// For example, 5 rows held and 3 requirements give keptCount 3, so rows 3 and 4 are
			// disposed and released.
			int keptCount = i;
			for (; i < _items.Count; i++)
			{
				CraftItemCharacteristic item = _items[i];
				item.Dispose();
				Factory.Release(item.gameObject);
			}
			// Removes exactly the released tail, from index keptCount to the end; with no extras the
			// count is zero.
			_items.RemoveRange(keptCount, _items.Count - keptCount);
		}
		
		private void Clear()
		{
			// Without a Factory nothing is released and the list is kept as it is.
			if (Factory != null)
			{
				foreach (var item in _items)
				{
					item.Dispose();
					Factory.Release(item.gameObject);
				}
				_items.Clear();
			}
		}

		private void OnDestroy()
		{
			Clear();
			_onClickInfo.RemoveAll();
			_onClickCreation.RemoveAll();
			_onClickInfoCharacteristic.RemoveAll();
			_onClickAddCharacteristic.RemoveAll();
		}

		private readonly List<CraftItemCharacteristic> _items = new List<CraftItemCharacteristic>();
		
		private void OnClickInfoCharacteristicHandler(int value)
		{
			_onClickInfoCharacteristic.Invoke(value);
		}

		private void OnClickAddCharacteristicHandler(int value)
		{
			_onClickAddCharacteristic.Invoke(value);
		}

		/// <summary>
		/// The info and create buttons report this view's Id, not a value taken from the button.
		/// </summary>
		private void OnClickInfoHandler()
		{
			_onClickInfo.Invoke(Id);
		}

		private void OnClickCreationHandler()
		{
			_onClickCreation.Invoke(Id);
		}

		public void Dispose()
		{
			Clear();
			_onClickInfo.RemoveAll();
			_onClickCreation.RemoveAll();
			_onClickInfoCharacteristic.RemoveAll();
			_onClickAddCharacteristic.RemoveAll();
		}
	}
}
