/*
 * Data for the hero tab: current level, experience toward the next level, and lists of general and
 * grouped statistics.
 */
using System.Collections.Generic;
using Core;

namespace Pirates.UI.Models
{
    public sealed class ContentHeroModel : Observable
    {
        public int Level;
        /// <summary>
        /// ContentHeroView treats null as meaning there is no further level and shows the max-level
        /// bar instead.
        /// </summary>
        public int? NextLevel;

        public long Experience;
        public long NextExperience;

        public readonly List<StatisticsValue> GeneralStatistics;
        public readonly List<ContainerStatisticsValue> Statistics;

        public ContentHeroModel()
        {
            GeneralStatistics = new List<StatisticsValue>();
            Statistics = new List<ContainerStatisticsValue>();
        }
    }
}
