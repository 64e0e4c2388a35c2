/*
 * Plain data holder for a reinforcement report display: auto-properties for texts, sprites,
 * visibility flags and unit, player, hero and bonus lists, with no logic. Nothing here derives or
 * checks one value from another, so whoever fills it must set each flag to match its data.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Data;


namespace Pirates.UI.Entity
{
    public class ReportSendReinforcementEntity
    {
        public string WinDefeatText { get; set; }
        public AsyncSprite Banner { get; set; }

        public string LocationTitleText { get; set; }
        public string LocationValueText { get; set; }

        public string CoordinatesTitleText { get; set; }
        public string CoordinatesValueLabel { get; set; }

        public string DateText { get; set; }
        public string TimeText { get; set; }
        
        public string UnitsText { get; set; }
        public string UnitsDescriptionText { get; set; }
        /// <summary>
        /// UnitsBlockEnable and NoUnitsBlockEnable are independent flags. Nothing here keeps them
        /// opposite, so both must be set explicitly.
        /// </summary>
        public bool UnitsBlockEnable { get; set; }
        public bool NoUnitsBlockEnable { get; set; }
        public List<ReportUnitEntity> Units { get; set; }
        
        /// <summary>
        /// The left and right groups mirror each other. Each side has its own visibility flag and
        /// data object, and a flag is not derived from whether its data is null.
        /// </summary>
        public bool LeftAttackDefenceContainerEnable { get; set; }
        public bool RightAttackDefenceContainerEnable { get; set; }
        public ReportPlayerEntity LeftAttackDefenceData { get; set; }
        public ReportPlayerEntity RightAttackDefenceData { get; set; }

        public bool LeftHeroContainerEnable { get; set; }
        public bool RightHeroContainerEnable { get; set; }
        public ReportHeroEntity LeftHeroData { get; set; }
        public ReportHeroEntity RightHeroData { get; set; }

        public bool LeftBonusesEnable { get; set; }
        public bool RightBonusesEnable { get; set; }
        public string LeftBonusesLabel { get; set; }
        public string RightBonusesLabel { get; set; }

        /// <summary>
        /// Each side's no-bonuses text and container flag are set apart from its bonus list. An
        /// empty or null list does not turn the container on.
        /// </summary>
        public string LeftNoBonusesText { get; set; }
        public string RightNoBonusesText { get; set; }
        public bool LeftNoBonusesContainerEnable { get; set; }
        public bool RightNoBonusesContainerEnable { get; set; }
        public List<ReportBonusEntity> LeftBonuses { get; set; }
        public List<ReportBonusEntity> RightBonuses { get; set; }

        public string FullReportButtonText { get; set; }
        public bool FullReportButtonEnable { get; set; }

        /// <summary>
        /// The arrow flags are plain settable values with no link to list sizes.
        /// </summary>
        public bool RightArrowEnable { get; set; }
        public bool LeftArrowEnable { get; set; }

    }
}
