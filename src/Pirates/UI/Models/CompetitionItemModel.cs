/*
 * Display data for one competition row: its source data, its status and the prepared texts and
 * sprites the row view shows. The setters are internal, so code outside the assembly can only read
 * them.
 */
using Pirates.Managers;

namespace Pirates.UI.Models {
    using Core;
    using UnityEngine;

    public sealed class CompetitionItemModel : Observable
    {
        public CompetitionItemData Info { get; internal set; }
        public CompetitionStatus Status { get; internal set; }
        public AsyncSprite Icon { get; internal set; }
        /// <summary>
        /// An empty or null value hides the row in CompetitionItemView.
        /// </summary>
        public string LabelRemainingTime { get; internal set; }
        public string Name { get; internal set; }
        public string TimePostfix { get; internal set; }
        public string TimePostfixDetails { get; internal set; }
        public string Description { get; internal set; }
        public AsyncSprite Image { get; internal set; }
        public AsyncSprite CompetitionClanIcon { get; internal set; }
        public AsyncSprite CompetitionPersonalIcon { get; internal set; }
    }
}
