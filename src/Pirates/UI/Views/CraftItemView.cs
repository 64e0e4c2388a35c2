/*
 * One item entry of a scrolling craft list. It shows the item's name and icon and hands the same
 * CraftItemInfo and pool Factory to its characteristics block and its comparison table. Clicks
 * from those children and from the info bubble button are raised again as this view's own events,
 * most of them carrying this item's Id instead of the child's value. Subscriptions to the children
 * follow enable and disable, and SetData defers the actual filling through Invoke. Height, Row and
 * RectTransform let a dynamic scroll list size and place the entry.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public class CraftItemView : MonoBehaviour, IDisposable, IDynamicScrollItem
	{
		[SerializeField] private Text _itemName;
		[SerializeField] private Text _buttonCreateLabel;
		[SerializeField] private ImageOverride _itemIcon;
		[SerializeField] private CraftItemCharacteristics _characteristics;
		[SerializeField] private CraftItemComparisonTable _table;
		[SerializeField] private Button _infoBubbleButton;

		private RectTransform _rectTransform;
		private CraftItemInfo _data;

		private readonly OneListener<int> _onClickInfo = new OneListener<int>();
		private readonly OneListener<CraftItemInfo> _onClickCreation = new OneListener<CraftItemInfo>();
		private readonly OneListener<int> _onClickCharacteristicInfo = new OneListener<int>();
		private readonly OneListener<int> _onClickAddValue = new OneListener<int>();
		private readonly OneListener<int> _onClickTableItemInfo = new OneListener<int>();
		private readonly OneListener<RectTransform> _onClickInfoButton = new OneListener<RectTransform>();

		public event Action<int> OnClickInfo
		{
			add { _onClickInfo.Add(value);	}
			remove { _onClickInfo.Remove(value);	}
		}

		public event Action<CraftItemInfo> OnClickCreation
		{
			add	{ _onClickCreation.Add(value);	}
			remove {	_onClickCreation.Remove(value);	}
		}
		
		public event Action<int> OnClickCharacteristicInfo
		{
			add	{ _onClickCharacteristicInfo.Add(value); }
			remove { _onClickCharacteristicInfo.Remove(value); }
		}
		
		public event Action<int> OnClickAddValue
		{
			add { _onClickAddValue.Add(value);	}
			remove {	_onClickAddValue.Remove(value); }
		}
		
		public event Action<int> OnClickTableItenInfo
		{
			add { _onClickTableItemInfo.Add(value); }
			remove { _onClickTableItemInfo.Remove(value); }
		}

		public event Action<RectTransform> OnClickInfoButton
		{
			add => _onClickInfoButton.Add(value);
			remove => _onClickInfoButton.Remove(value);
		}
		
		public Dictionary<int, string> LevelToName { get; set; }

		private void OnEnable()
		{
			if (_characteristics != null)
			{
				_characteristics.OnClickItemInfo += OnClickItemInfoHandler;
				_characteristics.OnClickCreation += OnClickCreationHandler;
				_characteristics.OnClickInfoCharacteristic += OnClickInfoCharacteristicHandler;
				_characteristics.OnClickAddCharacteristic += OnClickAddCharacteristicHandler;
			}
			if (_table != null)
			{
				_table.OnClickInfo += OnClickTableItenInfoHandler;
			}

			if (_infoBubbleButton)
			{
				_infoBubbleButton.onClick.AddListener(OnClickInfoButtonHandler);
			}
		}

		private void OnDisable()
		{
			if (_characteristics != null)
			{
				_characteristics.OnClickItemInfo -= OnClickItemInfoHandler;
				_characteristics.OnClickCreation -= OnClickCreationHandler;
				_characteristics.OnClickInfoCharacteristic -= OnClickInfoCharacteristicHandler;
				_characteristics.OnClickAddCharacteristic -= OnClickAddCharacteristicHandler;
			}
			if (_table != null)
			{
				_table.OnClickInfo -= OnClickTableItenInfoHandler;
			}
			if (_infoBubbleButton)
			{
				// RemoveAllListeners clears every listener on the bubble button, including any
				// added outside this view.
				_infoBubbleButton.onClick.RemoveAllListeners();
			}
		}

		public void SetData(CraftItemInfo data)
		{
			// A null item is ignored, and whatever was shown before stays.
			if (data == null)
			{
				return;
			}

			_data = data;

			// CancelInvoke drops a pending SetDataDelayed, so several SetData calls made before it
			// runs fill the view only once, with the last data.
			CancelInvoke();
			Invoke("SetDataDelayed", 0f);
		}

		private void SetDataDelayed()
		{
			if (_data == null)
			{
				return;
			}

			_itemName.text = _data.Name;
			AsyncImageUtils.SetSprite(_itemIcon, _data.Icon);

			if (_characteristics != null)
			{
				// Factory is passed on before each child's SetData, since the characteristics
				// block takes and releases rows through it.
				_characteristics.Factory = Factory;
				_characteristics.SetData(_data);
			}
			if (_table != null)
			{
				_table.Factory = Factory;
				_table.SetData(_data);
			}

			// Each best-chance string goes to the table cell whose id is its index. For example, a
			// two-element array fills cells 0 and 1.
			SetBestChances(_data.bestChanses);
		}

		/// <summary>
		/// Reads _data directly, so it is valid only after a SetData call with non-null data.
		/// </summary>
		public int Id => _data.Id;

		public CraftItemInfo Entity => _data;

		public string ButtonCreateLabel { set => _buttonCreateLabel.text = value; }

		public PrefabPoolFactory Factory { get; set; }

		public void SetBestChances(string[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (_table != null)
				{
					_table.SetBestChance(i, data[i]);
				}
			}
		}

		public void Dispose()
		{
			// Only this view's own subscriber lists are cleared here. OnDestroy also disposes the
			// two child blocks first.
			_onClickInfo.RemoveAll();
			_onClickCreation.RemoveAll();
			_onClickCharacteristicInfo.RemoveAll();
			_onClickAddValue.RemoveAll();
			_onClickTableItemInfo.RemoveAll();
		}

		private void OnDestroy()
		{
			_characteristics.Dispose();
			_table.Dispose();
			Dispose();
		}
		
		private void OnClickInfoButtonHandler()
		{
			// The button's RectTransform is looked up on the first click, cached, and passed to
			// subscribers.
			if (!_rectTransform)
			{
				_rectTransform = _infoBubbleButton.transform as RectTransform;
			}
			_onClickInfoButton.Invoke(_rectTransform);
		}

		private void OnClickItemInfoHandler(int value)
		{
			// The child's argument is ignored and this entry's Id is sent instead. The create
			// handler sends the whole CraftItemInfo.
			_onClickInfo.Invoke(Id);
		}

		private void OnClickCreationHandler(int value)
		{
			_onClickCreation.Invoke(_data);
		}
		
		private void OnClickInfoCharacteristicHandler(int value)
		{
			_onClickCharacteristicInfo.Invoke(Id);
		}
		
		private void OnClickAddCharacteristicHandler(int value)
		{
			_onClickAddValue.Invoke(Id);
		}

		private void OnClickTableItenInfoHandler(int value)
		{
			_onClickTableItemInfo.Invoke(Id);
		}
		
		[SerializeField]
		private float _height;

		public float _quantity;

		public float Height
		{
			get	{ return _height; }
			set { _height = value;	}
		}

		public int Row { get; set; }

		private RectTransform _myRectTransform;
		public RectTransform RectTransform
		{
			get
			{
				// Cached lazily. Unity's bool check on the field also catches a destroyed
				// transform and looks it up again.
				if (!_myRectTransform)
				{
					_myRectTransform = transform as RectTransform;
				}
				return _myRectTransform;
			}
		}
	}
}
