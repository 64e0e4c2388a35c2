/*
 * Builds the list of garrison slot rows plus the create/add-all panel, and relays row and panel
 * clicks through its own events. SetUnitFromGarrison rebuilds the rows from a GarrisonComponent's
 * slots, while SetMaxSlotCountMode empties the list and shows the warning panel instead. Rows are
 * recycled: Clear hides each one, detaches its handlers and moves it to _mediatorPool, and
 * AddUnitItem looks there for a row with the same unit id and level before creating a new row with
 * its own view. Mediate must run first, since every other method uses the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class GarrisonPBContainerMediator
	{
		#region Dependency Injection
		[Inject] UnitRecordMap _unitRecord;
		[Inject] IInjector _injector;
		[Inject] LocalizationManager _localizationManager;
		#endregion
		
		#region Events
		/// <summary>
		/// AddUnitItem forwards each row's events into these listeners, so one subscription here
		/// covers every row.
		/// </summary>
		private readonly OneListener<int> _onDismissClick = new OneListener<int>();
		private readonly OneListener<int> _onEditClick = new OneListener<int>();
		private readonly OneListener _onCreateSlotClick = new OneListener();
		private readonly OneListener _onAddAllClick = new OneListener();
		private readonly OneListener<int,int,int> _onUnitClick = new OneListener<int, int, int>();
		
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
		public event Action CREATE_SLOT_CLICK
		{
			add { _onCreateSlotClick.Add(value); }
			remove { _onCreateSlotClick.Remove(value); }
		}
		public event Action ADD_ALL_CLICK
		{
			add { _onAddAllClick.Add(value); }
			remove { _onAddAllClick.Remove(value); }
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
		public GarrisonPBCreateView CreateItemView { get { return _view.CreateItemView; } }
		#endregion
		
		#region Private fields
		private Int32 _maxQueueLenth;
		private Int32 _currentHousingSpace;
		private bool _lock = false;
		private GarrisonPBContainerView _view;
		/// <summary>
		/// A row is either shown, in _mediatorCollection, or hidden, in _mediatorPool; AddUnitItem
		/// moves it from the pool to the collection and Clear moves it back.
		/// </summary>
		private List<GarrisonPBMediator> _mediatorCollection = new List<GarrisonPBMediator>();
		private List<GarrisonPBMediator> _mediatorPool = new List<GarrisonPBMediator>();
		#endregion
		
		#region Main methods
		public void Mediate(GarrisonPBContainerView view)
		{
			_view = view;
			_view.Initialize();
			
			_view.CreateItemView.CreateGarrisonSlotButton.onClick.AddListener(_onCreateSlotClick.Invoke);
			_view.CreateItemView.AddAllTroopsButton.onClick.AddListener(_onAddAllClick.Invoke);
		}
		
		public void Unmediate()
		{
			_view.CreateItemView.CreateGarrisonSlotButton.onClick.RemoveListener(_onCreateSlotClick.Invoke);
			_view.CreateItemView.AddAllTroopsButton.onClick.RemoveListener(_onAddAllClick.Invoke);
			
			_view = null;
		}
		
		public void SetUnitFromGarrison(GarrisonComponent garrisonComponent)
		{
			_view.WarningContainer.SetActive(false);
			_view.CreateItemView.gameObject.SetActive(true);
			// Clear runs first so the previous rows go to the pool and can be reused by the loop
			// below.
			Clear();
			for (int i = 0; i < garrisonComponent.GarrisonSlots.Count; i++)
			{
				GarrisonItemLevelCount item = garrisonComponent.GarrisonSlots[i];
				GarrisonPBMediator mediator = AddUnitItem(item.id, item.level);
				// A pooled row still carries its old slot index and count, so both are set after
				// every AddUnitItem.
				mediator.SetSlotIndex(i);
				mediator.SetGarrisonUnitCount(item.count);
			}
		}
		
		public void SetMaxSlotCountMode()
		{
			Clear();
			_view.CreateItemView.gameObject.SetActive(false);
			_view.WarningContainer.SetActive(true);
		}
		
		GarrisonPBMediator AddUnitItem(int id, int level)
		{
			Int32 unitId = Int2HashCode.GetHashCode(id, level);
			// Only id and level must match; two slots with the same unit and level take two
			// different rows, since a taken row leaves the pool.
			GarrisonPBMediator mediator = _mediatorPool.FirstOrDefault(x => x.Id == id && x.Level == level);
			if (mediator == null)
			{
				// Mediate assigns the view before Initialize writes the icon to it, and Show then
				// localizes from the level record that Initialize loaded.
				mediator = new GarrisonPBMediator();
				_injector.Inject(mediator);
				mediator.Mediate(_view.AddView());
				mediator.Initialize(id, level);
				mediator.Show();
			}
			else
			{
				mediator.Show();
				_mediatorPool.Remove(mediator);
			}
			
			_mediatorCollection.Add(mediator);
			// Clear removes exactly these handlers, so a row is subscribed only while it is shown.
			mediator.DISMISS_CLICK += _onDismissClick.Invoke;
			mediator.EDIT_CLICK += _onEditClick.Invoke;
			mediator.UNIT_CLICK += _onUnitClick.Invoke;
			return mediator;
		}
		
		public void Localize()
		{
			_view.CreateItemView.SetAddAllTroopsButtonText(_localizationManager.Get("add_all"));
			_view.CreateItemView.SetCreateGarrisonSlotButtonText(_localizationManager.Get(UIText.CREATE_SQUAD));
			_view.SetWarningText(_localizationManager.Get("gar_slot_limit_4"));
		}
		
		public void LockItemButtons(bool value)
		{
			foreach (var item in _mediatorCollection)
				item.LockButtons(value);
		}
		
		public void Clear()
		{
			foreach (var item in _mediatorCollection)
			{
				item.DISMISS_CLICK -= _onDismissClick.Invoke;
				item.EDIT_CLICK -= _onEditClick.Invoke;
				item.UNIT_CLICK -= _onUnitClick.Invoke;
				item.Hide();
				_mediatorPool.Add(item);
			}
			_mediatorCollection.Clear();
		}
		#endregion
		#region Private methods
		#endregion
	}
}
