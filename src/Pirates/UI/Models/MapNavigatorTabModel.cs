/*
 * Observable model of the navigator tab. It holds the chosen island type and level index, their
 * display labels, the search radius label, and the island entries filled from search results.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Map;

namespace Pirates.UI.Models
{
    public sealed class MapNavigatorTabModel : Observable
    {
        /// <summary>
        /// The list object itself never changes; the mediator clears it and adds new entries after
        /// each search.
        /// </summary>
        public readonly List<MapNavigatorModel> Islands;

        public MapNavigatorTabModel(MapIslandType islandType, int islandLevelIndex)
        {
            IslandType = islandType;
            IslandLevelIndex = islandLevelIndex;
            Islands = new List<MapNavigatorModel>();
        }

        public MapIslandType IslandType { get; internal set; }

        public int IslandLevelIndex { get; internal set; }

        public string IslandTypeName { get; internal set; }

        public string IslandLevelIndexName { get; internal set; }

        public string SearchRadiusName { get; internal set; }

        /// <summary>
        /// These filters are lazy, so they show the list as it is when enumerated, not when called.
        /// Example: with one player entry and two deposit entries, this yields one item and
        /// GetDepositIslands yields two.
        /// </summary>
        public IEnumerable<MapUserNavigatorModel> GetUserIslands()
        {
            return Islands.Where(temp => temp is MapUserNavigatorModel).Cast<MapUserNavigatorModel>();
        }
        public IEnumerable<MapDepositNavigatorModel> GetDepositIslands()
        {
            return Islands.Where(temp => temp is MapDepositNavigatorModel).Cast<MapDepositNavigatorModel>();
        }

        public IEnumerable<MapNpcNavigatorModel> GetNpcIslands()
        {
            return Islands.Where(temp => temp is MapNpcNavigatorModel).Cast<MapNpcNavigatorModel>();
        }
    }
}
