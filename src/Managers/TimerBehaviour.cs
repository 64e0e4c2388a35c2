/*
 * Abstract behaviour that, once initialized, listens to the injected TimerManager's TICK. While
 * Enabled, it counts each tick and relays it to its own TICK subscribers. Its time properties read
 * the timer manager directly.
 */
using Injection;
using MVC.Logger;
using System;

namespace Managers
{
	public abstract class TimerBehaviour : IBehaviour
	{
		[Inject] private TimerManager _timerManager;
		[Inject] private ILogger _logger;
		private int _tickCount;
		private readonly OneListener _tickListener = new OneListener();
		
		protected TimerBehaviour() : base()
		{
			// Subscribing waits for INITIALIZE, because the injected timer manager cannot be set
			// yet inside the constructor.
			INITIALIZE += OnInitialize;
		}
		

		public event Action TICK { add { _tickListener.Add(value); } remove { _tickListener.Remove(value); } }
		
		
		public float Time { get { return _timerManager.Time; } }
		public float DeltaTime { get { return _timerManager.DeltaTime; } }
		public float TimeScale { get { return _timerManager.TimeScale; } }
		public float UnscaladeTime { get { return _timerManager.UnscaladeTime; } }
		
		public int TickCount { get { return _tickCount; } }
		public virtual bool SafeTick { get; set; }
		
		
		public override void Dispose ()
		{
			// Чтобы не было ошибок при корректной очистке мусорщиком.
			if (_timerManager != null)
				_timerManager.TICK -= OnTick;
		}

		private void OnTick ()
		{
			if (!Enabled)
				return;

			_tickCount++;			
			

			// With SafeTick, an exception from a subscriber is logged instead of propagating into
			// the timer manager's tick.
			if(SafeTick)
			{
				try
				{
					_tickListener.Invoke();
				}
				catch(Exception exception)
				{
					_logger.Exception(exception);
				}
			}
			else
			{
				_tickListener.Invoke();
			}
		}

		void OnInitialize ()
		{
			_timerManager.TICK += OnTick;
		}
	}
}
