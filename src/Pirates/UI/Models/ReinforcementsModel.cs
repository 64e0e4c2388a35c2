/*
 * Observable state of the reinforcement window: the ordered rows plus the building capacity they
 * are measured against.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI.Models
{
	public sealed class ReinforcementsModel : Observable
	{
		public float BuildingCapacity;
		public readonly List<ReinforcementModel> Reinforcements;

		public ReinforcementsModel()
		{
			Reinforcements = new List<ReinforcementModel>();
		}
	}
}
