/*
 * Drives the unit-creation state panel. It relays clicks from the create/heal sub-view, and item
 * removals from a child queue mediator, outward as its own events. It also switches the panel
 * between the empty-queue, ready-to-create and in-progress states. Mediate must run first, because
 * every other method reads _view or _queueMediator. The owner pushes capacity, housing space and
 * the remaining-time source through the setters, then calls Validate to apply them. While the
 * remaining-time source reports time left, the queue is locked and OnTick, hooked to the injected
 * timer, updates the countdown until the time runs out.
 */
using System;
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
	public class CreateUnitsStateContainerMediator
	{
		[Inject]
		private IInjector _injector = null;

		[Inject]
		private global::Managers.ITimer _timer = null;

		[Inject]
		private TimeFormat _timeFormat = null;

		[Inject]
		private LocalizationManager _localizationManager = null;

		/// <summary>
		/// Capacity and occupied housing space stored by the owner's setters; they reach the view
		/// only on the next Validate.
		/// </summary>
		private int _maxSpace;
		private int _currentHousingSpace;
		private CreateUnitsStateContainerView _view;
		private CreateUnitQueueContainerMediator _queueMediator;
		/// <summary>
		/// Source of remaining and total time for the running batch; Validate treats null the same
		/// as no time left.
		/// </summary>
		private Locations.Components.IRemainingTime _remainingTimeComponent;
		/// <summary>
		/// True while the queue mediator is locked, so Validate only unlocks after an earlier lock.
		/// </summary>
		private bool _lock;

		public event Action<CreateUnitItemData> REMOVE_ITEM
		{
			add { _onRemoveItem.Add(value); }
			remove { _onRemoveItem.Remove(value); }
		}

		public event Action CREATE_CLICK
		{
			add { _onCerateClick.Add(value); }
			remove { _onCerateClick.Remove(value); }
		}

		public event Action INSTANT_CLICK
		{
			add { _onInstantCreateClick.Add(value); }
			remove { _onInstantCreateClick.Remove(value); }
		}

		public event Action CANCEL_CLICK
		{
			add { _onCancelClick.Add(value); }
			remove { _onCancelClick.Remove(value); }
		}

		public event Action ACCELERATE_CLICK
		{
			add { _onAccelerateClick.Add(value); }
			remove { _onAccelerateClick.Remove(value); }
		}

		/// <summary>
		/// Backing listeners for the public events; Mediate wires the view and queue events
		/// straight to their Invoke, so outside subscribers get the raw view signals.
		/// </summary>
		readonly OneListener<CreateUnitItemData> _onRemoveItem = new OneListener<CreateUnitItemData>();
		readonly OneListener _onCerateClick = new OneListener();
		readonly OneListener _onInstantCreateClick = new OneListener();
		readonly OneListener _onCancelClick = new OneListener();
		readonly OneListener _onAccelerateClick = new OneListener();

		public void Mediate(CreateUnitsStateContainerView view)
		{
			_view = view;
			// The queue mediator receives its dependencies from the same injector before its
			// Mediate call, so its injected members are ready when it binds to the view.
			_queueMediator = new CreateUnitQueueContainerMediator();
			_injector.Inject(_queueMediator);
			_queueMediator.Mediate(_view.QueueContainerView);
			_queueMediator.REMOVE_ITEM += _onRemoveItem.Invoke;
			_view.CreateHealUnitView.CREATE_CLICK += _onCerateClick.Invoke;
			_view.CreateHealUnitView.INSTANT_CLICK += _onInstantCreateClick.Invoke;
			_view.CreateHealUnitView.CANCEL_CLICK += _onCancelClick.Invoke;
			_view.CreateHealUnitView.ACCELERATE_CLICK += _onAccelerateClick.Invoke;
		}

		public void SetRemainingTimeComponent(Locations.Components.IRemainingTime remainingTimeComponent)
		{
			_remainingTimeComponent = remainingTimeComponent;
		}

		public void ValidateUnit(CreateUnitItemData item)
		{
			_queueMediator.ValidateUnit(item);
		}

		public void AddResource(int id, int value, bool isValid)
		{
			_view.CreateHealUnitView.AddRecource(id, value, isValid);
		}

		public void ClearResources()
		{
			_view.CreateHealUnitView.ClearResources();
		}

		public void SetMaxCapacity(int maxSpace)
		{
			_maxSpace = maxSpace;
		}

		public void SetCurrentHousingSpace(int currentQueue)
		{
			_currentHousingSpace = currentQueue;
		}

		public void SetCreateTime(float time)
		{
			// Uses the same TimeFormat flags as the countdown in OnTick, so the estimate and the
			// progress title read alike.
			_view.CreateHealUnitView.SetCreateTime(_timeFormat.BuildFormat(time, false, true, true, true, true));
		}

		public void SetInstantPrice(int price)
		{
			_view.CreateHealUnitView.SetInstantPrice(price);
		}

		/// <summary>
		/// Refreshes the capacity bar, then picks one state: in progress when time remains, empty
		/// queue when housing space is 0, or ready to create when it is positive; a negative
		/// housing space leaves the state unchanged.
		/// </summary>
		public void Validate()
		{
			_view.ProgressQueueView.SetMaxValue(_maxSpace);
			_view.ProgressQueueView.SetCurrentValie(_currentHousingSpace);

			if (_remainingTimeComponent != null && _remainingTimeComponent.RemainingTime > 0)
			{
				_view.SetResearchState();
				// The slider runs from minus total time up to 0, and OnTick sets it to minus
				// remaining time; with total 60 and 15 remaining, the value is -15, three quarters
				// of the way across.
				_view.CreateHealUnitView.SetMinSLiderValue(-_remainingTimeComponent.TotalTime);
				_view.CreateHealUnitView.SetMaxSliderValue(0);
				LockInterface();
				// OnTick stays subscribed until the remaining time reaches 0 and it removes
				// itself.
				_timer.TICK += OnTick;
			}
			else
			{
				if (_currentHousingSpace == 0)
				{
					if (_lock)
						UnlockInterface();
					_view.SetQueueIsEmptyState();
				}
				else if (_currentHousingSpace > 0)
				{
					if (_remainingTimeComponent == null || ( _remainingTimeComponent != null && _remainingTimeComponent.RemainingTime <= 0))
					{
						if (_lock)
							UnlockInterface();
						_view.SetCreateTrainQueueState();
					}
				}
			}
		}

		/// <summary>
		/// Runs on each timer tick while a batch runs; when remaining time is 0 or the source is
		/// null, it unsubscribes and calls Validate to leave the in-progress state.
		/// </summary>
		private void OnTick()
		{
			if (_remainingTimeComponent != null && _remainingTimeComponent.RemainingTime > 0)
			{
				_view.CreateHealUnitView.SetProgressBarValue(-_remainingTimeComponent.RemainingTime);
				_view.CreateHealUnitView.SetProgressBartitle(_timeFormat.BuildFormat(_remainingTimeComponent.RemainingTime, false, true, true, true, true));
			}
			else
			{
				_timer.TICK -= OnTick;
				Validate();
			}
		}

		/// <summary>
		/// Lock and unlock pair the queue mediator call with the _lock flag so the two stay in
		/// step.
		/// </summary>
		private void LockInterface()
		{
			_queueMediator.LockQueue();
			_lock = true;
		}

		private void UnlockInterface()
		{
			_queueMediator.UnlockQueue();
			_lock = false;
		}

		/// <summary>
		/// Pushes localized strings to the panel and its sub-view, passing each key unchanged to
		/// the localization manager.
		/// </summary>
		public void Localize()
		{
			_view.SetWarningtext(_localizationManager.Get("creation_empty"));
			_view.SetHintText(_localizationManager.Get("unit_creation_empty"));
			_view.CreateHealUnitView.SetTitleText(_localizationManager.Get("unit_need_for_create"));
			_view.CreateHealUnitView.SetCreateInProgressTitleText(_localizationManager.Get("unit_creation"));
			_view.CreateHealUnitView.SetCreateButtonTitle(_localizationManager.Get(UIText.BubbleCreate));
			_view.CreateHealUnitView.SetInstantCreateButtonTitle(_localizationManager.Get("create_instant"));
			_view.CreateHealUnitView.SetCancelButtonTitle(_localizationManager.Get(UIText.Cancel));
			_view.CreateHealUnitView.SetAccelerateButtonTitle(_localizationManager.Get("acceleration"));
		}

		/// <summary>
		/// Clears only the queue view and the create/heal sub-view; stored capacity, housing space
		/// and the lock flag are kept.
		/// </summary>
		public void Clear()
		{
			_view.QueueContainerView.Clear();
			_view.CreateHealUnitView.Clear();
		}
	}
}
