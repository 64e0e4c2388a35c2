/*
 * Holds the display data for an unsuccessful battle report as plain settable properties: result
 * text and banner, location, coordinates, date and time, battle outcome, lost troops, bonuses,
 * hero details, the full-report button and navigation arrows. It has no logic or constructor, so
 * every string, sprite and list starts null and every flag false until a caller sets it.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Pirates.UI.Entity
{
    public class ReportUnsuccessfulEntity
    {
        public string WinDefeatText { get; set; }
        public AsyncSprite Banner { get; set; }

        public string LocationTitleText { get; set; }
        public string LocationValueText { get; set; }

        public string CoordinatesTitleText { get; set; }
        public string CoordinatesValueLabel { get; set; }

        public string DateText { get; set; }
        public string TimeText { get; set; }

        public string BattleResultLabel { get; set; }
        public string BattleResultDescription { get; set; }

        public bool ShowTroopsTitle { get; set; }
        public bool ShowTroopsContainer { get; set; }
        /// <summary>
        /// The troops-lost and no-troops-lost flags are independent properties; nothing here keeps
        /// them mutually exclusive, so the code filling the entity sets both.
        /// </summary>
        public bool TroopsLostContainerEnable { get; set; }
        public string TroopsLostText { get; set; }
        public string NoTroopsLostText { get; set; }
        public bool NoTroopsLostContainerEnable { get; set; }
        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public List<ReportUnitEntity> Units { get; set; }

        public bool BonusesEnable { get; set; }
        public bool BonusesTitleEnable { get; set; }
        public string BonusesLabel { get; set; }
        public string NoBonusesText { get; set; }
        /// <summary>
        /// Like the troop flags, this and BonusesEnable are set separately with no check that they
        /// agree.
        /// </summary>
        public bool NoBonusesContainerEnable { get; set; }
        public List<ReportBonusEntity> Bonuses { get; set; }

        public bool HeroContainerTitleEnable { get; set; }
        public bool HeroContainerEnable { get; set; }
        public string HeroText { get; set; }
        public string NoHeroText { get; set; }
        /// <summary>
        /// Separate from HeroContainerEnable, so the container can show while the hero details stay
        /// hidden.
        /// </summary>
        public bool HeroInfoContainerEnable { get; set; }
        public string HeroName { get; set; }
        public AsyncSprite HeroIcon { get; set; }
        public string HeroLevelTitleText { get; set; }
        public string HeroLevelValueText { get; set; }
        public string HeroExperienceTitleText { get; set; }
        public string HeroExperienceValueText { get; set; }

        public string FullReportButtonText { get; set; }
        public bool FullReportButtonEnable { get; set; }

        public bool RightArrowEnable { get; set; }
        public bool LeftArrowEnable { get; set; }
    }
}
