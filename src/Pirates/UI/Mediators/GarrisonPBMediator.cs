/*
 * Drives one garrison slot row: it loads the unit's record for a given id and level, shows its
 * icon, name and troop count, and turns the row's dismiss, edit and icon clicks into events
 * carrying the slot index. The owning container must call Mediate before Initialize, because
 * Initialize writes the icon to the view. Show must come after Initialize, because Show localizes
 * from the level record. Hide and Show only toggle the view, so a hidden row keeps its data and
 * can be reused.
 */
using System;
using Injection;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class GarrisonPBMediator
	{
		#region Dependency Injection
		[Inject] ISpriteManager _spriteManager;
		[Inject] LocalizationManager _localizationManager;
		
		[Inject] ValidationManager _validationManager;
		[Inject] BuildingRecordMap _buildingRecordMap;
		[Inject] CardsRecordMap _cardRecord;
		[Inject] UnitRecordMap _unitRecordMap;
		#endregion
		
		#region Events
		private readonly OneListener<int> _onDismissClick = new OneListener<int>();
		private readonly OneListener<int> _onEditClick = new OneListener<int>();
		private readonly OneListener<int, int, int> _onUnitClick = new OneListener<int, int, int>();
		
		public event Action<int> DISMISS_CLICK
		{
			add { _onDismissClick.Add(value); }
			remove { _onDismissClick.Remove(value); }
		}
		public event Action<int> EDIT_CLICK
		{
			add { _onEditClick.Add(value); }
			remove { _onEditClick.Remove(value); }
		}
		public event Action<int, int, int> UNIT_CLICK
		{
			add { _onUnitClick.Add(value); }
			remove { _onUnitClick.Remove(value); }
		}
		#endregion
		
		#region Public fields
		#endregion
		
		#region Public properties
		public int Id { get { return _id; } }
		public int Level { get { return _level; } }
		public int SlotIndex { get { return _slotIndex; } }
		public bool IsHide { get { return _isHide; } }
		#endregion
		
		
		#region Private fields
		private Int32 _id;
		private Int32 _level;
		private Int32 _slotIndex;
		
		private UnitRecord _unitRecord;
		private UnitLevelRecord _unitLevelRecord;
		private GarrisonPBView _view;
		
		private Int32 _count;
		
		private bool _isHide = false;
		#endregion
		
		#region Main methods
		/// <summary>
		/// If no record exists for the id, SetRecordData is skipped and the level record and icon
		/// are left as they were.
		/// </summary>
		public void Initialize(Int32 id, Int32 level)
		{
			_id = id;
			_level = level;
			UnitRecord UnitRecord = _unitRecordMap.GetById(_id);
			if (UnitRecord != null)
				SetRecordData(UnitRecord, _level);
		}
		
		/// <summary>
		/// The index is stored here and reported later by every click event, so the container must
		/// update it whenever the row is reused for a different slot.
		/// </summary>
		public void SetSlotIndex(int index)
		{
			_slotIndex = index;
		}
		
		public void Mediate(GarrisonPBView target)
		{
			_view = target;
			_view.Initialize();
			
			_view.DismissButton.onClick.AddListener(OnDismissClick);
			_view.EditButton.onClick.AddListener(OnEditClick);
			_view.UnitIconButton.onClick.AddListener(OnUnitIconClick);
		}
		
		void SetRecordData(UnitRecord baseData, Int32 level)
		{
			_unitRecord = baseData;
			_unitLevelRecord = _unitRecord.GetLevelInfo(level);
			_view.SetIcon(_spriteManager.GetSprite(_unitLevelRecord.prefabInfo));
		}
		
		public void SetGarrisonUnitCount(int count)
		{
			_count = count;
			_view.SetTroopsCount(_count);
		}
		
		/// <summary>
		/// Dismiss and edit report only the slot index; the icon click also reports id and level.
		/// </summary>
		private void OnDismissClick()
		{
			_onDismissClick.Invoke(_slotIndex);
		}
		
		private void OnEditClick()
		{
			_onEditClick.Invoke(_slotIndex);
		}
		
		private void OnUnitIconClick()
		{
			_onUnitClick.Invoke(_id, _level, _slotIndex);
		}
		
		public void Show()
		{
			_view.Show();
			_isHide = false;
			Localize();
		}
		
		public void Hide()
		{
			_view.Hide();
			_isHide = true;
		}
		
		/// <summary>
		/// Only the shader switchers are changed; the buttons stay clickable, and the window
		/// mediator's handlers make their own base-under-attack check.
		/// </summary>
		public void LockButtons(bool value)
		{
			_view.DismissButtonShaderSwitcher.Switch(value);
			_view.EditButtonShaderSwitcher.Switch(value);
		}
		
		public void Localize()
		{
			_view.SetUnitName(_localizationManager.Get(_unitLevelRecord.name));
			_view.SetMyTroopsCountText(_localizationManager.Get(UIText.QUANTITY));
			_view.SetDismissButtonText(_localizationManager.Get("dissolve"));
			_view.SetEditButtonText(_localizationManager.Get(UIText.Edit));
		}
		#endregion
		#region Private methods
		#endregion
	}
}
