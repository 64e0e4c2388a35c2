/*
 * Runs a single reinforcement countdown. Add starts it from a configured total, and Update on each
 * base tick recomputes the remaining time from unscaled time. Update raises OnTime while time
 * remains and OnTimeComplete once it reaches zero.
 */
namespace Pirates.Managers
{
	using System;

	using Locations.Logics;

	using Managers;
	using global::Managers;

	using Records.Initialization;
	using global::Records.Initialization;

	using UnityEngine;

	public class ReinforcementTimeManager : Manager
	{
		[Injection.Inject]
		private DesignationsRecordMap _designationsMap;

		/// <summary>
		/// -1 means the total has not been read yet.
		/// </summary>
		private int _totalTime = -1;

		private float _finishTime;

		private float _remainingTime;

		private bool _waiting;

		private readonly OneListener _onTime = new OneListener();

		private readonly OneListener _onTimeComplete = new OneListener();

		private readonly OneListener<bool> _onUpdateWait = new OneListener<bool>();

		public event Action OnTime
		{
			add { _onTime.Add(value); }
			remove { _onTime.Remove(value); }
		}

		public event Action OnTimeComplete
		{
			add { _onTimeComplete.Add(value); }
			remove { _onTimeComplete.Remove(value); }
		}

		public event Action<bool> OnUpdateWait
		{
			add { _onUpdateWait.Add(value); }
			remove { _onUpdateWait.Remove(value); }
		}

		public bool Waiting 
		{ 
			get
			{
				return _waiting;
			}
			set 
			{
				_waiting = value;
				_onUpdateWait.Invoke(value);
			}
		}

		/// <summary>
		/// Read once from a designation value given in minutes and stored in seconds; for example,
		/// 5 becomes 300.
		/// </summary>
		public int TotalTime
		{
			get
			{
				if (_totalTime < 0)
				{
					_totalTime = (int.Parse(_designationsMap.GetDesignationById("min_time_units_requests").value) * 60);
				}
				return _totalTime;
			}
		}

		public float RemainingTime
		{
			get
			{
				return _remainingTime;
			}
		}

		// Кричали SOS
		public void Add(float time)
		{
			// time is what has already elapsed. A total of 300 with time 120 leaves 180, and an
			// elapsed time above the total is ignored.
			if (time > TotalTime) return;
			
			_remainingTime = TotalTime - time;
			// The truncated current time can make the finish arrive up to a second early.
			_finishTime = (int)TimeManager.unscaledTime + _remainingTime;
			// Writes the field directly, so OnUpdateWait is not raised here, in Update or in
			// Reset.
			_waiting = true;
		}

		protected override void Initialize()
		{
			TICK += Update;
		}

		private void Update()
		{
			if (_remainingTime <= 0) return;

			var curTime = TimeManager.unscaledTime;
			_remainingTime = _finishTime - curTime;
			
			if (_finishTime <= curTime || _remainingTime <= 0)
			{
				_remainingTime = 0;
				_waiting = false;
				_onTimeComplete.Invoke();
				return;
			}

			_onTime.Invoke();
		}

		public bool IsReinforcementCall()
		{
			return _remainingTime > 0;
		}

		/// <summary>
		/// Stops the countdown and drops every OnTime and OnTimeComplete listener. OnUpdateWait
		/// listeners are kept.
		/// </summary>
		public void Reset()
		{
			_finishTime = 0;
			_remainingTime = 0;
			_waiting = false;
			_onTime.RemoveAll();
			_onTimeComplete.RemoveAll();
		}

		public override void Dispose()
		{
			Reset();
		}
	}
}
