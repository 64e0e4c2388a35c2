/*
 * Model types for three-column statistics rows: a row value with an extra middle column, and a
 * container whose header and items use that row type.
 */
using System.Linq;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class ThreeColumnsStatisticsValue : StatisticsValue
    {
        public readonly string MiddleValue;

        public ThreeColumnsStatisticsValue(object key, string name, string value, string middleValue, StatisticsColor color) : base(key, name, value, color)
        {
            this.MiddleValue = middleValue;
        }
    }
    public sealed class ThreeColumnsContainerStatisticsValue : ContainerStatisticsValue
    {
        public ThreeColumnsStatisticsValue Header;

        public ThreeColumnsContainerStatisticsValue(object key, string name, string value, bool isRed = false) : base(key, name, value, isRed){}

        /// <summary>
        /// Cast is lazy, so an item that is not a ThreeColumnsStatisticsValue throws
        /// InvalidCastException only when enumeration reaches it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ThreeColumnsStatisticsValue> ThreeColumnsItems
        {
            get { return Items.Cast<ThreeColumnsStatisticsValue>(); }
        }
    }
}
