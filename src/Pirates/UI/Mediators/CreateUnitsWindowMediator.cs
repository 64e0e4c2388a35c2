/*
 * Runs the unit-creation window. On show it binds to the current location's train logic and unit
 * pool, builds a local queue of unit id, level and count, and keeps a state panel and a
 * progress-bar panel in step with that queue. Queue edits arrive from either child mediator and
 * pass through ValidateQueue and ValidateCurrentHousingSpace. Validate then recomputes resource
 * cost, crystal price and build time and pushes them to both children. Train start, finish and
 * cancel events trigger the same refresh. Mediate must run first to build the children, and
 * HideEnd unhooks the location events and empties the queue for the next show.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Injection;
using Pirates;
using Pirates.Managers;
using Pirates.UI.Mediators;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Locations;
using Locations.Logics.Train;
using UnityEngine;
using Records.Initialization;
using Common.Utilities;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Net;
using Pirates.UI;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class CreateUnitsWindowMediator : BaseWindowMediator<CreateUnitsWindowView>
	{
		[Inject]
		private LocationModel _locationModel = null;

		[Inject]
		private RequirementRecordMap _requirementRecordMap = null;

		[Inject]
		private ItemManager _itemManager = null;

		[Inject]
		private IInjector _injector = null;

		[Inject]
		private LocalizationManager _localizationManager = null;

		[Inject]
		private ServerRequest _serverRequest = null;

		[Inject]
		private TimeForActionsRecordMap _timeForActionsRecordMap = null;

		[Inject]
		private global::Managers.ActionManager _actionManager = null;

		[Inject]
		private ValidationManager _validationManager = null;

		[Inject]
		private UnitRecordMap _unitRecordMap = null;

		[Inject]
		private BuffManager _buffManager = null;

		/// <summary>
		/// Bound in ShowEnd only for the player's own location; Validate reads its RemainingTime,
		/// so it must be set before Validate runs.
		/// </summary>
		private LocationUnitTrainLogic _trainLogic;
		private LocationUnitPool _locationUnitPool;
		private int _maxTrainCapacity;
		private int _currentHousingSpace;
		private CreateUnitsStateContainerMediator _stateContainer;
		private CreateUnitsProgressBarContainerMediator _progressBarContainer;
		/// <summary>
		/// Totals from the last Validate pass, read by the state panel setters.
		/// </summary>
		private float _timeForCreate;
		private int _instantPrice;
		/// <summary>
		/// Resource id mapped to the total amount the whole queue needs, rebuilt by CalculatePrice
		/// and checked by the validation manager on create.
		/// </summary>
		private Dictionary<int, int> _resourcesForCrete = new Dictionary<int, int>();
		/// <summary>
		/// Local queue with one entry per unit id and level; entries whose count is 0 are not
		/// added.
		/// </summary>
		private List<CreateUnitItemData> _queue = new List<CreateUnitItemData>();
		/// <summary>
		/// Language used by the last Localize; ShowEnd localizes again only when the manager's
		/// language differs.
		/// </summary>
		private string _currentLanguage;

		/// <summary>
		/// Builds both child mediators, injects them and subscribes to their events; these
		/// subscriptions are not removed in HideEnd, unlike the location ones added in ShowEnd.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);

			Target.Initialize(_localizationManager);

			_stateContainer = new CreateUnitsStateContainerMediator();
			_injector.Inject(_stateContainer);
			_stateContainer.Mediate(Target.StateContainerView);
			_stateContainer.REMOVE_ITEM += OnUnitRemoveFromQueue;
			_stateContainer.CREATE_CLICK += OnCreateClick;
			_stateContainer.CANCEL_CLICK += OnCancelClick;
			_stateContainer.INSTANT_CLICK += OnInstantClick;

			_progressBarContainer = new CreateUnitsProgressBarContainerMediator();
			_injector.Inject(_progressBarContainer);
			_progressBarContainer.Mediate(Target.ProgressBarContainerView);
			_progressBarContainer.Initialize();
			_progressBarContainer.UNIT_CHANGE += OnUnitChange;
			_progressBarContainer.CAUSE_CLICK += OnCauseClick;
		}

		public override void ShowEnd()
		{
			base.ShowEnd();

			CreateUnitsWindowData data = (CreateUnitsWindowData)Data;
			Location location = _locationModel.Current;

			// Any other location closes the window and returns before Validate, which reads
			// _trainLogic.
			if (location.IsSelf)
			{
				_trainLogic = location.Logics.Get<LocationUnitTrainLogic>();
				_locationUnitPool = location.Get<LocationUnitPool>();
				_locationUnitPool.POOL_CHANGE += OnPoolChange;
				_maxTrainCapacity = _trainLogic.MaxTrainSize;
				_stateContainer.SetRemainingTimeComponent(_trainLogic);
				_trainLogic.START_TRAIN += OnTrainLogicStart;
				_trainLogic.FINISH_TRAIN += OnTrainLogicFinish;
				_trainLogic.CANCEL_TRAIN += OnTrainLOgicCancel;
				_progressBarContainer.SetCurrentUnits(_locationUnitPool.Collection);
			}
			else
			{
				Close(false);
				return;
			}

			// Runs before any rebuild so the panels reflect the newly bound train logic even when
			// no queue is rebuilt below.
			Validate();

			// Rebuilds from the window data when its group count differs from the local queue,
			// otherwise from the running batch if one is in progress; data with 2 groups and an
			// empty queue rebuilds from the data.
			if (data != null && _queue.Count != data.UnitsList.Length)
			{
				SetDataFromTrainChain(data.UnitsList);
			}
			else
			{
				if (_queue.Count != _trainLogic.Collection.Length && _trainLogic.RemainingTime > 0)
				{
					SetDataFromTrainChain(_trainLogic.Collection);
				}
			}
			if (_currentLanguage != _localizationManager.Language)
			{
				_currentLanguage = _localizationManager.Language;
				Localize();
			}
		}

		/// <summary>
		/// Unhooks the location events added in ShowEnd and resets both panels, the queue and
		/// housing space, so a later ShowEnd starts empty.
		/// </summary>
		public override void HideEnd()
		{
			base.HideEnd();

			if (_trainLogic != null)
			{
				_trainLogic.START_TRAIN -= OnTrainLogicStart;
				_trainLogic.FINISH_TRAIN -= OnTrainLogicFinish;
				_trainLogic.CANCEL_TRAIN -= OnTrainLOgicCancel;
			}

			if (_locationUnitPool != null)
			{
				_locationUnitPool.POOL_CHANGE -= OnPoolChange;
			}

			_stateContainer.Clear();
			_progressBarContainer.Clear();
			_queue.Clear();
			_currentHousingSpace = 0;
		}

		/// <summary>
		/// Feeds each group through the same path as a manual change, then gives the whole group to
		/// the progress bar and refreshes once at the end.
		/// </summary>
		void SetDataFromTrainChain(ItemLevelCount[] trainGroup)
		{
			foreach (ItemLevelCount level in trainGroup)
			{
				CreateUnitItemData item = new CreateUnitItemData(level.id, level.level, level.count, 1);
				ValidateQueue(item);
				ValidateCurrentHousingSpace();
				_stateContainer.ValidateUnit(item);
			}

			_progressBarContainer.SetTrainUnits(trainGroup);

			Validate();
		}

		void OnCancelClick()
		{
			// Cancel asks for confirmation first; only OnCancelConfirm queues the cancel action.
			_windowManager.Open(WindowId.CONFIRMATION_WINDOW, new ConfirmationWindowData("cancel_process_up", "cancel_process", OnCancelConfirm));
		}

		void OnCancelConfirm()
		{
			_actionManager.AddAction(new ActionBase[]
			{
				new ActionCancelCreateUnit()
			});
		}

		/// <summary>
		/// Copies the queue to an array, checks the summed resources against storage, and passes
		/// any validation errors with produce data for the first queue entry to the action manager.
		/// </summary>
		void OnCreateClick()
		{
			RequirementItemFilter filter = new RequirementItemFilter();
			filter.type = RequirementType.Resource;

			List<ValidationResult> errors;

			ItemLevelCount[] _queueItems = new ItemLevelCount[_queue.Count];
			for (int i = 0; i < _queueItems.Length; i++)
			{
				CreateUnitItemData item = _queue[i];
				_queueItems[i] = new ItemLevelCount(item.id, item.level, item.count);
			}

			bool valid = _validationManager.ValidateCustomResourceCount(_resourcesForCrete, out errors, GameActionType.Produce, GameObjectType.Unit);
			_actionManager.AddAction(errors, new ActionProduceUnitData(_queueItems.First(), false));
		}

		void OnInstantClick()
		{
			ItemLevelCount[] _queueItems = new ItemLevelCount[_queue.Count];
			for (int i = 0; i < _queueItems.Length; i++)
			{
				CreateUnitItemData item = _queue[i];
				_queueItems[i] = new ItemLevelCount(item.id, item.level, item.count);
			}
		}

		void OnBuyCrystalClick()
		{
			_windowManager.Open(true, WindowId.SHOP_GEMS, null);
		}

		void OnTrainLogicStart()
		{
			Validate();
		}

		void OnTrainLogicFinish()
		{
			_stateContainer.Clear();
			_progressBarContainer.Clear();
			_queue.Clear();
			_currentHousingSpace = 0;
			Validate();
		}

		void OnTrainLOgicCancel()
		{
			Validate();
		}

		/// <summary>
		/// Only card requirements open a window; other requirement types are ignored.
		/// </summary>
		void OnCauseClick(ValidationResult cause)
		{
			if (cause.RequirementItemRecord.type == RequirementType.Card)
			{
				_windowManager.Open(true, WindowId.BONUS_UPGRADE_WINDOW, new BonusUpgradeWindowData(cause.RequirementItemRecord.id, string.Empty));
			}
		}

		/// <summary>
		/// A change from the progress-bar panel updates the queue, the housing space and the queue
		/// view entry, then refreshes all totals.
		/// </summary>
		void OnUnitChange(CreateUnitItemData item)
		{
			ValidateQueue(item);
			ValidateCurrentHousingSpace();
			_stateContainer.ValidateUnit(item);
			Validate();
		}

		/// <summary>
		/// A removal from the queue view is reported back to the progress-bar panel before the
		/// local queue is updated.
		/// </summary>
		void OnUnitRemoveFromQueue(CreateUnitItemData item)
		{
			_progressBarContainer.OnRemoveFromQueue(item);
			ValidateQueue(item);
			ValidateCurrentHousingSpace();
			Validate();
		}

		/// <summary>
		/// Matches on id and level. A match with count 0 calls Remove with the incoming item, a
		/// match with any other count copies that count, and an unmatched item is added only when
		/// its count is positive.
		/// </summary>
		void ValidateQueue(CreateUnitItemData item)
		{
			CreateUnitItemData findItem = _queue.FirstOrDefault(x => x.id == item.id && x.level == item.level);
			if (findItem != null)
			{
				if (item.count == 0)
				{
					_queue.Remove(item);
				}
				else
				{
					findItem.count = item.count;
				}
			}
			else
			{
				if (item.count > 0)
				{
					_queue.Add(item);
				}
			}
		}

		/// <summary>
		/// Sums housingSpace times count; 3 units of space 2 plus 1 unit of space 5 give 11.
		/// </summary>
		void ValidateCurrentHousingSpace()
		{
			int currentQueue = 0;
			foreach (CreateUnitItemData item in _queue)
			{
				currentQueue += item.housingSpace * item.count;
			}
			_currentHousingSpace = currentQueue;
		}

		/// <summary>
		/// Order matters: the three Calculate calls fill the fields the setters then read, and both
		/// children get capacity and housing space before their own Validate runs.
		/// </summary>
		void Validate()
		{
			CalculatePrice();
			CalculateInstantPrice();
			CalculateCreateTime();
			_stateContainer.SetMaxCapacity(_maxTrainCapacity);
			_stateContainer.SetCurrentHousingSpace(_currentHousingSpace);
			_stateContainer.SetCreateTime(_timeForCreate);
			_stateContainer.SetInstantPrice(_instantPrice);
			_progressBarContainer.SetMaxQueue(_maxTrainCapacity);
			_progressBarContainer.SetCurrentHousingSpace(_currentHousingSpace);
			_stateContainer.Validate();
			_progressBarContainer.Validate(_trainLogic.RemainingTime > 0);
		}

		void CalculatePrice()
		{
			_resourcesForCrete.Clear();
			foreach (CreateUnitItemData item in _queue)
			{
				// Resource requirements are looked up per id and level, and each amount is
				// multiplied by the entry count and summed; one resource needing 10 for entries
				// with counts 3 and 1 totals 40.
				IEnumerable<RequirementItemRecord> resources = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Produce, item.id, item.level, false).Get(RequirementType.Resource);
				foreach (RequirementItemRecord resource in resources)
				{
					if (!_resourcesForCrete.ContainsKey(resource.id))
					{
						_resourcesForCrete.Add(resource.id, 0);
					}
					_resourcesForCrete[resource.id] += resource.value * item.count;
				}
			}
			AddResources();
		}

		void CalculateCreateTime()
		{
			// Stays 0 when the queue is empty.
			_timeForCreate = 0;
			if (_queue == null || _queue.Count == 0)
				return;

			foreach (CreateUnitItemData item in _queue)
			{
				TimeForActionRecord action = _timeForActionsRecordMap.GetTimeForAction(item.id, item.level, GameObjectType.Unit, GameActionType.Produce);
				if (action != null)
				{
					// Base time is scaled by count, then the speed buff and the time buff are
					// applied in that order, and each entry's result is added to the total.
					float time = action.time * item.count;
					time = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, item.id, item.level, BuffType.Speed, false).CalculateTime(time);
					time = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Produce, item.id, item.level, BuffType.Time, false).Calculate(time);
					_timeForCreate += time;
				}
				else
				{
					// An entry without a time record is logged and adds nothing to the total.
					Common.Utilities.Logger.LogError("time for action record  unitId:" + item.id + " count:" + item.count + " is null!!");
				}
			}
		}

		void CalculateInstantPrice()
		{
			_instantPrice = 0;
			foreach (CreateUnitItemData item in _queue)
			{
				IEnumerable<RequirementItemRecord> instants = _requirementRecordMap.Get(GameObjectType.Unit, GameActionType.Produce, item.id, item.level, false).Get(RequirementType.Item);
				foreach (RequirementItemRecord record in instants)
				{
					// Only item requirements whose id equals the crystal resource count toward the
					// instant price.
					if (record.id == (int)ResourceType.CRYSTAL)
					{
						_instantPrice += record.value * item.count;
					}
				}
			}
		}

		void AddResources()
		{
			_stateContainer.ClearResources();
			foreach (var resource in _resourcesForCrete)
			{
				_stateContainer.AddResource(resource.Key, resource.Value, ValidResource(resource.Key, resource.Value));
			}
		}

		/// <summary>
		/// A resource is marked valid when the user's stored amount, read at level 1, covers the
		/// needed total.
		/// </summary>
		bool ValidResource(int id, int count)
		{
			return _itemManager.UserStorage.GetItemValue(id, 1) >= count;
		}

		/// <summary>
		/// Pool changes refresh only the progress bar's current units; queue totals are not
		/// recalculated.
		/// </summary>
		void OnPoolChange()
		{
			_progressBarContainer.SetCurrentUnits(_locationUnitPool.Collection);
		}

		void Localize()
		{
			Target.TitleLabel = _localizationManager.Get("unit_creation");
			_stateContainer.Localize();
			_progressBarContainer.Localize();
		}
	}
}
