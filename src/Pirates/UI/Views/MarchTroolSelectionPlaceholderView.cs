/*
 * A selectable list entry for one unit id and level, showing its icon and count, plus
 * MarchSlotEntity, a plain field bag for a march slot. A user toggle change raises TRIGGER with
 * the entry's id and level. Setting Selected from code changes the toggle without raising it.
 * Dispose deselects the entry and drops the TRIGGER subscribers so it can be reused.
 */
using UI.Windows;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	/// <summary>
	/// ExecuteInEditMode makes Awake and the enable hooks also run in the editor.
	/// </summary>
	[ExecuteInEditMode]
	public class MarchTroolSelectionPlaceholderView : MonoBehaviour, IUnitIdLevel
	{
		[SerializeField]
		private Toggle _toggle;
		[SerializeField]
		private Image _icon;
		[SerializeField]
		private Text _count;
		[SerializeField]
		private ShaderSwitcher _shaderSwitcher;

		private bool _stopPropagation;
		private int _unitId;
		private int _unitLevel;
		private int _countValue;
		private readonly OneListener _infoListener = new OneListener();
		private readonly OneListener<int, int> _triggerListener = new OneListener<int, int>();


		public event System.Action INFO
		{
			add { _infoListener.Add(value); }
			remove { _infoListener.Remove(value); }
		}

		public event System.Action<int, int> TRIGGER
		{
			add { _triggerListener.Add(value); }
			remove { _triggerListener.Remove(value); }
		}


		public int Count
		{
			get { return _countValue; }
			set
			{
				_countValue = value;
				_count.text = "x" + value;
			}
		}
		public bool Selected
		{
			get { return _toggle.isOn; }
			set
			{
				// _stopPropagation suppresses ToggleHandler while the toggle is set from code. A
				// selected toggle is made non-interactable, so the user cannot switch it off
				// directly.
				_stopPropagation = true;
				_toggle.isOn = value;
				_toggle.interactable = ! value;
				_stopPropagation = false;
			}
		}

		private bool _enabled = true;
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				// The shader switcher is touched only on an actual change.
				if (_enabled != value)
				{
					_enabled = value;
					_shaderSwitcher.IsDisable = ! value;
				}
			}
		}
		public int UnitId { get { return _unitId; } }
		public int UnitLevel { get { return _unitLevel; } }
		public Sprite Icon { get { return _icon.sprite; } }

		private void Awake()
		{
			// FindAndSet fills each reference from this gameObject, so prefabs need the components
			// there.
			UIUtils.FindAndSet(ref _toggle, gameObject);
			UIUtils.FindAndSet(ref _icon, gameObject);
			UIUtils.FindAndSet(ref _count, gameObject);
			UIUtils.FindAndSet(ref _shaderSwitcher, gameObject);
		}

		/// <summary>
		/// The toggle handler is added on enable and removed on disable, so disabled or pooled
		/// entries raise no TRIGGER.
		/// </summary>
		private void OnEnable()
		{
			_toggle.onValueChanged.AddListener(ToggleHandler);
		}
		private void OnDestroy()
		{
			_infoListener.RemoveAll();
		}
		private void OnDisable()
		{
			_toggle.onValueChanged.RemoveListener(ToggleHandler);
		}

		private void ToggleHandler(bool value)
		{
			if (_stopPropagation == false)
				_triggerListener.Invoke(_unitId, _unitLevel);
		}
		public void Dispose()
		{
			Selected = false;
			_triggerListener.RemoveAll();
		}

		public void SetContent(MarchTroopSelectionSlot slot)
		{
			_unitId = slot.UnitId;
			_unitLevel = slot.UnitLevel;
			Count = slot.UnitCount;
			_icon.SetSprite(slot.Icon);
		}
	}

	public class MarchSlotEntity
	{
		public int 						slotIndex;
		public int 						unitId;
		public int 						unitCount;
		public int 						unitLevel;
		public string 					unitName;
		public AsyncSprite 				unitIcon;
		public string 					maxTitle;
		public string 					maxValue;
		public float 					unitTotalCount;
	}
}
