/*
 * Holds the timing state of one craft action: UpdateTime refreshes the remaining time and whether
 * the craft may finish for free, which LocalizationKey turns into "free" or "speed_up".
 */
using Locations.Components;
namespace Pirates.Managers
{
	internal class CraftComponent : IRemainingTime, IActionTimeComponent
	{
		public bool CanComplete { get; set; }

		public float RemainingTime { get; set; }

		public float TotalTime { get; set; }

		public float FinishTime { get; set; }

		public float FinishFreeTime { get; set; }

		public bool IsFinish { get; set; }

		public int Type { get; set; }

		public bool Paused { get; set; }

		public bool HasClan { get; set; }

		public bool ClanRequestSend { get; set; }

		public string LocalizationKey { get { return CanComplete ? "free" : "speed_up"; } }

		public bool Instant { get; set; }
		public int ObjectId { get; set; }

		/// <summary>
		/// With FinishTime 100 and unscaled time 90, 10 remains, and a FinishFreeTime of 30 makes
		/// CanComplete true.
		/// </summary>
		public void UpdateTime()
		{
			RemainingTime = FinishTime - UnityEngine.Time.unscaledTime;
			CanComplete = FinishFreeTime > RemainingTime;
		}
	}
}
