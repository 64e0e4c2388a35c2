/*
 * Meters fight steps against real time. Each AvailableStep call adds the scaled time since the
 * last call and releases at most one step of TFight.STEP_SECOND_TIME, keeping the remainder for
 * later calls.
 */
using Locations.Logics;

namespace Locations.Battle
{
	public class FightTimeLogic
	{
		private float _lastTime;

		private float _passedTime;

		private bool _paused;

		public bool AvailableStep()
		{
			if (_paused)
			{
				// While paused, the reference time keeps moving, so the pause adds no time.
				_lastTime = TimeManager.unscaledTime;
				return false;
			}
			float now = TimeManager.unscaledTime;
			_passedTime += (now - _lastTime) * TimeManager.timeScale;
			_lastTime = now;
			bool result = _passedTime >= TFight.STEP_SECOND_TIME;
			if (result)
			{
				_passedTime -= TFight.STEP_SECOND_TIME;
			}
			return result;
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Resume()
		{
			_paused = false;
		}

		public bool Paused => _paused;

		public void Reset(float elapsedSeconds = 0f)
		{
			_lastTime = TimeManager.unscaledTime;
			_passedTime = elapsedSeconds;
			_paused = false;
		}
	}
}
