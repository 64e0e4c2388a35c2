/*
 * Holds display data for one enemy marcher on the map. Info is narrowed to EnemyMarcherData, and
 * it carries two bonus lists created empty in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Map;

using Pirates.Types;
using Pirates.UI.WindowsData;

using UnityEngine;

namespace Pirates.UI.Models
{
	public class EnemyMarcherModel : MapCampaignModel
	{
		public AsyncSprite AvatarEnemy { get; internal set; }

		public string Coordinates { get; internal set; }

		public EnemyMarchDetailType AccessLevel { get; internal set; }

		public string Title { get; internal set; }

		public string TotalTroopsTitle { get; internal set; }

		public readonly List<BonusDescription> Bonuses;

		public readonly List<BonusDescription> HeroBonuses;

		public EnemyMarcherModel ( int id )
			: base ( id )
		{
			Bonuses = new List<BonusDescription> ();
			HeroBonuses = new List<BonusDescription> ();
		}

		public override int CountUnits
		{
			// Takes the larger of the two counts. For example, a base count of 40 and TotalUnits
			// of 55 gives 55. If Info is not EnemyMarcherData, MarcherInfo is null and this getter
			// throws.
			get { return Math.Max ( base.CountUnits, MarcherInfo.TotalUnits ); }
		}

		public EnemyMarcherData MarcherInfo
		{
			get { return Info as EnemyMarcherData; }
		}

		public virtual bool IsInitiator
		{
			get { return false; }
		}
	}
}
