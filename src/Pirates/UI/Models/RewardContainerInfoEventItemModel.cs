/*
 * Models for one reward tier and the items inside it. A tier carries a formatted points label and
 * a completed flag, and each item keeps its source data along with a loaded icon and a localized
 * name.
 */
using Pirates.Managers;

namespace Pirates.UI.Models
{
    public sealed class RewardContainerInfoEventItemModel : Core.Observable
    {
        public readonly System.Collections.Generic.List<RewardInfoEventItemModel> Rewards;

        public RewardContainerInfoEventItemModel()
        {
            Rewards = new System.Collections.Generic.List<RewardInfoEventItemModel>();
        }
        
        public string PointsName { get; internal set; }
        /// <summary>
        /// True when the player's league points are at least this tier's points.
        /// </summary>
        public bool Completed { get; internal set; }
    }
    
    public sealed class RewardInfoEventItemModel : Core.Observable
    {
        public readonly RewardInfoEventItemData Info;
        
        public RewardInfoEventItemModel(RewardInfoEventItemData info)
        {
            Info = info;
        }
        
        public UnityEngine.AsyncSprite Icon { get; internal set; }
        public string Name { get; internal set; }
    }
}
