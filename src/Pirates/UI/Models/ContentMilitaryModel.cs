/*
 * Data for the military tab: icon statistics rows on top and clickable icon container rows below.
 * Both lists start empty.
 */
using System.Collections.Generic;
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Models
{
    public sealed class ContentMilitaryModel : Observable
    {
        public readonly List<StatisticsWithIconValue> TopItems;
        public readonly List<ContainerStatisticsWithIconValue> BottomItems;

        public ContentMilitaryModel()
        {
            TopItems = new List<StatisticsWithIconValue>();
            BottomItems = new List<ContainerStatisticsWithIconValue>();
        }
    }
}
