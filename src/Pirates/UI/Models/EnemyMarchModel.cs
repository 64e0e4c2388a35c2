/*
 * Holds view data for one incoming enemy march: Info narrowed to EnemyMarchData, its own progress
 * and list of marchers, and an IsInitiator that is always true.
 */
using System.Collections.Generic;

using Map;

using Pirates.UI.WindowsData;

namespace Pirates.UI.Models
{
	public sealed class EnemyMarchModel : EnemyMarcherModel
	{
		public readonly MarchProgress MarchProgess;

		public readonly List<EnemyMarcherModel> Marchers;

		public string Description { get; internal set; }

		public EnemyMarchModel ( int id )
			: base ( id )
		{
			MarchProgess = new MarchProgress ();
			Marchers = new List<EnemyMarcherModel> ();
		}

		public override string SenderName
		{
			// At DetalizationLevel 1 or below, the sender name reads as an empty string; at higher
			// levels the base name is shown.
			get { return MarchInfo.DetalizationLevel <= 1 ? string.Empty : base.SenderName; }
		}

		public EnemyMarchData MarchInfo
		{
			get { return Info as EnemyMarchData; }
		}

		public double DurationTime
		{
			get { return MarchInfo.DurationTime; }
		}

		public override bool IsInitiator
		{
			get { return true; }
		}
	}
}
