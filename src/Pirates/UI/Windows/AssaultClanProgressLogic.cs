/*
 * Presents one participant's march as IRemainingTime for the speed-up action. Elapsed time is
 * capped at the duration, so with a duration of 60 and 80 seconds elapsed, remaining time is 0 and
 * CanComplete is false.
 */
namespace Pirates.UI.Windows
{
	using Locations.Logics;
	using Locations.Components;
	using Map;
	using System;

	public sealed class AssaultClanProgressLogic : IRemainingTime
	{
		private readonly AssaultParticipantData _march;
		public AssaultClanProgressLogic(AssaultParticipantData march)
		{
			_march = march;
		}

		public bool CanComplete
		{
			get
			{
				return RemainingTime > 0;
			}
		}

		public float RemainingTime
		{
			get
			{
				return (float)(_march.DurationTime - GetCurrentTimeByMarch(_march));
			}
		}

		public float TotalTime
		{
			get
			{
				return (float)_march.DurationTime;
			}
		}

		private double GetCurrentTimeByMarch(AssaultParticipantData data)
		{
			var currentTime = global::Locations.Logics.TimeManager.unscaledTime;
			return Math.Min(currentTime - data.CreatedTime, data.DurationTime);
		}
	}
}
