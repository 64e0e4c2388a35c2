/*
 * Plain data holder describing one deposit collection report screen: localized strings, a banner
 * sprite, reward and unit lists, a hero entry, and flags that toggle containers and arrows. It has
 * no behavior, so every value is whatever the producer assigns, and the lists start out null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class CollectFromDepositEntity
    {
        public string WinDefeatText { get; set; }
        public AsyncSprite Banner { get; set; }
        public string LocationTitleText { get; set; }
        public string LocationValueText { get; set; }
        public string CoordinatesTitleText { get; set; }
        public string CoordinatesValueLabel { get; set; }
        public string DateText { get; set; }
        public string TimeText { get; set; }

        public string RewardsText { get; set; }
        public bool RewardsContainerEnable { get; set; }
        public List<ReportRewardEntity> Rewards { get; set; }

        public ReportHeroEntity Hero { get; set; }

        public string TroopsLostText { get; set; }
        public string TroopsLostDescription { get; set; }
        public string NoTroopsLostText { get; set; }
        /// <summary>
        /// Nothing ties this flag to NoTroopsLostContainerEnable; the producer must keep the two
        /// consistent.
        /// </summary>
        public bool TroopsLostContainerEnable { get; set; }
        public bool NoTroopsLostContainerEnable { get; set; }

        public List<ReportUnitEntity> Units { get; set; }

        public string FullReportButtonText { get; set; }
        public bool FullReportButtonEnable { get; set; }

        public bool RightArrowEnable { get; set; }
        public bool LeftArrowEnable { get; set; }
    }
}
