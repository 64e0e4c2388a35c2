/*
 * Observable models behind the daily reward popup. The popup model holds a header string and a
 * list of reward entries, and each entry holds an icon and a count label.
 */
using System.Collections.Generic;
using Core;
using Pirates;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class DailyRewardUpPopupModel : Observable
    {
        /// <summary>
        /// The list is created in the constructor and the field is readonly, so it is never null.
        /// Callers add entries to it rather than replacing it.
        /// </summary>
        public readonly List<ItemDailyRewardModel> GridRewards;

        public DailyRewardUpPopupModel()
        {
            GridRewards = new List<ItemDailyRewardModel>();
        }

        public string RewardHeaderName { get; internal set; }
    }

    public sealed class ItemDailyRewardModel : Observable
    {
        public ItemDailyRewardModel() { }
        public AsyncSprite Icon { get; set; }
        public string CountName { get; set; }
    }
}
