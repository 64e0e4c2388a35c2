/*
 * Observable state for the captain chest popup: reward grid entries, the chest's available time,
 * the countdown label and the availability flag. The setters are internal, and changes reach
 * observers through SetChanged.
 */
using System.Collections.Generic;
using Common.Utilities;
using Core;

namespace Pirates.UI.Models
{
    public sealed class CaptainChestUpPopupModel : Observable
    {
        public readonly List<ItemCaptainChestRewardModel> GridRewards;
        public readonly float AvailableTime;
        public string LabelRemainingTime { get; internal set; }
        public bool IsAvailable { get; internal set; }


        public CaptainChestUpPopupModel(float availableTime)
        {
            AvailableTime = availableTime;
            GridRewards = new List<ItemCaptainChestRewardModel>();
        }
        
    }
}
