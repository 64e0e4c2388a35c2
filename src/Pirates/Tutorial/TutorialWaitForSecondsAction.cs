/*
 * Completes on the first timer tick after a fixed number of seconds from Do.
 */
using Managers;
using UnityEngine;

namespace Pirates.Tutorial
{
	public class TutorialWaitForSecondsAction : TutorialAction
	{
		[Injection.Inject]
		protected global::Managers.ITimer _timer;
		/// <summary>
		/// Holds the duration until Do, then the absolute end time.
		/// </summary>
		private float _endTime;

		public TutorialWaitForSecondsAction(float duration)
		{
			_endTime = duration;
		}

		public override void Dispose()
		{
			base.Dispose();
			
			_timer.TICK -= TimerOnTick;
		}

		public override bool Do()
		{
			// For example, duration 2 with Do at t=10 gives an end time of 12. Calling Do again
			// would add the time onto 12 instead of the duration.
			_endTime = Time.time + _endTime;
			_timer.TICK += TimerOnTick;
			return false;
		}

		private void TimerOnTick()
		{
			if (Time.time > _endTime)
			{
				Complete(true);
			}
		}
	}
}
