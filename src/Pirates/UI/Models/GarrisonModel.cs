/*
 * Holds view data for the garrisons tab: a GarrisonsModel holds a list of GarrisonModel, and each
 * of those owns a GarrisonProgress created in its constructor.
 */
using System.Collections.Generic;

using Core;
using Map;

namespace Pirates.UI.Models
{
	public sealed class GarrisonProgress : Observable
	{
		public GarrisonProgress () { }

		/// <summary>
		/// The mediator's timer advances only garrisons with this flag set, so garrisons without it
		/// keep their current progress values.
		/// </summary>
		public bool HasProgress { get; internal set; }

		public double DurationTime { get; internal set; }

		public int CountResources { get; internal set; }

		public double CurrentTime { get; internal set; }

		public string LabelRemainingTime { get; internal set; }
	}

	public sealed class GarrisonModel : MapCampaignModel
	{
		public readonly GarrisonProgress GarrisonProgress;

		public GarrisonModel ( int id )
			: base ( id )
		{
			GarrisonProgress = new GarrisonProgress ();
		}

		public string Coordinates { get; internal set; }

		public string ActionName { get; internal set; }
	}

	public sealed class GarrisonsModel : PoolMarchGarrisonModel
	{
		public readonly List<GarrisonModel> Garrisons;

		public GarrisonsModel ()
		{
			Garrisons = new List<GarrisonModel> ();
		}
	}
}
