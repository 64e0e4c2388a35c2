/*
 * Holds the timer state of one research card. UpdateTime sets RemainingTime from FinishTime and
 * Unity's unscaled time, and sets CanComplete when the free-finish window exceeds it, for example
 * 300 against 299 s left.
 */
using System;
using Locations.Components;
using Net;
using Pirates;
using UnityEngine;

namespace Pirates.Managers
{
	public class ResearchCardComponent :IRemainingTime, IActionTimeComponent
	{
		public bool CanComplete { get; set; }
		
		public float RemainingTime { get; set; }

		public float TotalTime { get; set; }

		public float FinishTime { get; set; }

		public float FinishFreeTime { get; set; }

		public bool IsFinish { get; set; }

		public int Type { get; set; }

		public bool Paused { get; set; }

		public bool HasClan {get; set;}

		public bool ClanRequestSend {get; set;}
		
		public string LocalizationKey
		{
			// Picks the button key in order of priority: free finish first, then clan help if it
			// has not been requested yet, otherwise speed up.
			get
			{
				if (CanComplete)
					return "free";

				if (!ClanRequestSend && HasClan)
					return "clan_help";

				return "speed_up";
			}
		}
		
		public bool Instant { get; set; }

		public int ObjectId { get; set; }
		
		public void UpdateTime()
		{
			RemainingTime = FinishTime - Time.unscaledTime;
			CanComplete = FinishFreeTime > RemainingTime;
		}
	}
}
