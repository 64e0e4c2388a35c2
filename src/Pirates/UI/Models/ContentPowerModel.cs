/*
 * Data for the power tab: a total shown as a number, plus icon rows. TotalPower can be set only
 * within the assembly.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI.Models
{
    public sealed class ContentPowerModel : Observable
    {
        public int TotalPower { get; internal set; }

        public readonly List<StatisticsWithIconValue> Items;

        public ContentPowerModel()
        {
            Items = new List<StatisticsWithIconValue>();
        }
    }
}
