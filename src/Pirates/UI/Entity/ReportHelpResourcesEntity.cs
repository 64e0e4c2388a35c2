/*
 * Plain settable properties for one report screen, with no logic: header texts, a banner sprite,
 * reward entries, left and right player data, and visibility flags for containers and arrows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class ReportHelpResourcesEntity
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
        /// <summary>
        /// Flags start false and references start null; nothing keeps a flag in step with its list
        /// or data.
        /// </summary>
        public bool RewardsContainerEnable { get; set; }
        public List<ReportRewardEntity> Rewards { get; set; }
        public bool LeftAttackDefenceContainerEnable { get; set; }
        public bool RightAttackDefenceContainerEnable { get; set; }
        public ReportPlayerEntity LeftAttackDefenceData { get; set; }
        public ReportPlayerEntity RightAttackDefenceData { get; set; }
        public bool RightArrowEnable { get; set; }
        public bool LeftArrowEnable { get; set; }
    }
}
