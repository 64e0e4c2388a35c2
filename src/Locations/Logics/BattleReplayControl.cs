/*
 * Controls playback of a replay or an auto fight: play, pause, stop, restart, and cycling the time
 * scale through 1, 2 and 4. Most actions take effect only when IsValidType holds. TimeMultiplier
 * reads and writes TimeManager.timeScale directly. End notifies ReplayEnd subscribers through a
 * OneListener.
 */
using System;
using Injection;
using Locations;
using Locations.Battle;
using UnityEngine;

namespace Locations.Logics
{
	public class BattleReplayControl
	{
		[Inject]
		private LocationBattleLogic _battleLogic;

		[Inject]
		private LocationFightLogic _fightLogic;

		[Inject]
		private LocationModel _locationModel;

		private readonly OneListener _replayEndListener = new OneListener();

		private readonly float[] _timeMultipliers = new float[]
		{
			1f,
			2f,
			4f
		};

		public event Action ReplayEnd
		{
			add
			{
				_replayEndListener.Add(value);
			}
			remove
			{
				_replayEndListener.Remove(value);
			}
		}

		public bool IsReplay => IsValidType;

		public void Play()
		{
			if (IsValidType)
			{
				TimeMultiplier = 1f;
				_fightLogic.Resume();
			}
		}

		public void Replay()
		{
			// A fight that is not already a replay is switched to the Replay play type before
			// reloading, so Replay also works from a live fight.
			if (IsValidType)
			{
				FightInfoRecord fightInfo = _battleLogic.FightInfo;
				_locationModel.Load(fightInfo, true);
			}
			else
			{
				FightInfoRecord fightInfo = _battleLogic.FightInfo;
				fightInfo.playType = FightPlayType.Replay;
				_locationModel.Load(fightInfo, true);
			}
		}

		public void Pause()
		{
			if (IsValidType)
			{
				// Pause also sets the time scale to zero, while Stop only pauses the fight logic.
				// Play sets the scale back to 1.
				TimeManager.timeScale = 0f;
				_fightLogic.Pause();
			}
		}

		public void Stop()
		{
			if (IsValidType)
			{
				_fightLogic.Pause();
			}
		}

		public bool Paused => _fightLogic.Paused;

		internal void End()
		{
			_replayEndListener.Invoke();
		}

		public void NextTimeMultiplier()
		{
			// An unknown scale restarts at 1. Otherwise the next value is used, wrapping so that 4
			// goes back to 1.
			int index = Array.IndexOf(_timeMultipliers, TimeMultiplier);
			if (index == -1)
			{
				index = 0;
			}
			else
			{
				index++;
				if (index >= _timeMultipliers.Length)
				{
					index = 0;
				}
			}
			TimeMultiplier = _timeMultipliers[index];
		}

		public void PrevTimeMultiplier()
		{
			int index = Array.IndexOf<float>(_timeMultipliers, (int)TimeMultiplier);
			if (index == -1)
			{
				index = 0;
			}
			else
			{
				index--;
				if (index < 0)
				{
					index = _timeMultipliers.Length - 1;
				}
			}
			TimeMultiplier = _timeMultipliers[index];
		}

		public float TimeMultiplier
		{
			get
			{
				return TimeManager.timeScale;
			}
			set
			{
				if (IsValidType)
				{
					// Values of zero or below become 1, so this setter can never store the 0 that
					// Pause writes.
					if (value <= 0f)
					{
						value = 1f;
					}
					TimeManager.timeScale = value;
				}
			}
		}

		private bool IsValidType => _battleLogic != null && (_battleLogic.PlayType == FightPlayType.Replay || _battleLogic.IsAutoFight);
	}
}
