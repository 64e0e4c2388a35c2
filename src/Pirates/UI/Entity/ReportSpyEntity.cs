/*
 * Stores the display values for one spy report: label and body strings, on/off flags for UI
 * containers, and nested entities and lists for rewards, units, heroes and bonuses, mostly in left
 * and right pairs. It holds no logic. Callers fill the properties and the reader consumes them,
 * and nothing makes the flags agree with the data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
	public class ReportSpyEntity
	{
		/// <summary>
		/// The constructor assigns nothing, so every string, list and nested entity starts as null
		/// and every flag starts as false until a caller sets it.
		/// </summary>
		public ReportSpyEntity()
		{
		}

		public string WinDefeatText { get; set; }
		public AsyncSprite Banner { get; set; }

		public string LocationTitleText { get; set; }
		public string LocationValueText { get; set; }

		public string CoordinatesTitleText { get; set; }
		public string CoordinatesValueLabel { get; set; }

		public string DateText { get; set; }
		public string TimeText { get; set; }

		public string RewardsText { get; set; }
		/// <summary>
		/// Nothing ties this flag to Rewards: it can be true while Rewards is null or empty, so
		/// whoever fills the entity must set both consistently.
		/// </summary>
		public bool RewardsContainerEnable { get; set; }
		public List<ReportRewardEntity> Rewards { get; set; }

		public ReportHeroEntity HeroData { get; set; }

		public bool TroopsLostContainerEnable { get; set; }
		public string TroopsLostText { get; set; }

		public string NoTroopsLostText { get; set; }
		public bool NoTroopsLostContainerEnable { get; set; }

		public List<ReportUnitEntity> Units { get; set; }

		/// <summary>
		/// Left and right members form parallel sets, each with its own flag, text and data, and
		/// setting one side leaves the other at its default.
		/// </summary>
		public bool LeftAttackDefenceContainerEnable { get; set; }
		public bool RightAttackDefenceContainerEnable { get; set; }
		public ReportPlayerEntity LeftAttackDefenceData { get; set; }
		public ReportPlayerEntity RightAttackDefenceData { get; set; }

		public bool LeftUnitsContainerEnable { get; set; }
		public bool RightUnitsContainerEnable { get; set; }
		public string LeftUnitsText { get; set; }
		public string RightUnitsText { get; set; }

		public string LeftNoUnitsText { get; set; }
		public string RightNoUnitsText { get; set; }
		public bool LeftNoUnitsContainerEnable { get; set; }
		public bool RightNoUnitsContainerEnable { get; set; }

		public List<ReportUnitListItemEntity> LeftUnits { get; set; }
		public List<ReportUnitListItemEntity> RightUnits { get; set; }

		public bool LeftHeroContainerEnable { get; set; }
		public bool RightHeroContainerEnable { get; set; }
		public ReportHeroEntity LeftHeroData { get; set; }
		public ReportHeroEntity RightHeroData { get; set; }

		public bool LeftBonusesEnable { get; set; }
		public bool RightBonusesEnable { get; set; }
		public string LeftBonusesLabel { get; set; }
		public string RightBonusesLabel { get; set; }

		public string LeftNoBonusesText { get; set; }
		public string RightNoBonusesText { get; set; }
		public bool LeftNoBonusesContainerEnable { get; set; }
		public bool RightNoBonusesContainerEnable { get; set; }

		public List<ReportBonusEntity> LeftBonuses { get; set; }
		public List<ReportBonusEntity> RightBonuses { get; set; }

		public string FullReportButtonText { get; set; }
		public bool FullReportButtonEnable { get; set; }

		public bool RightArrowEnable { get; set; }
		public bool LeftArrowEnable { get; set; }
	}
}
