/*
 * Data for the economics tab: icon rows on top and plain container rows below. Both lists are
 * created empty and held as readonly references.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI.Models
{
    public sealed class ContentEconomicsModel : Observable
    {
        public readonly List<ContainerStatisticsWithIconValue> TopItems;
        public readonly List<ContainerStatisticsValue> BottomItems;

        public ContentEconomicsModel()
        {
            TopItems = new List<ContainerStatisticsWithIconValue>();
            BottomItems = new List<ContainerStatisticsValue>();
        }
    }
}
