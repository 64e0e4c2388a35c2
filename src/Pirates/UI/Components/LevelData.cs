/*
 * Groups the leaves and connection records that belong to one level.
 */
using System.Collections.Generic;
using Pirates.Records;

namespace Pirates.UI.Components
{
    public class LevelData
	{
		public int level;
		public List<LeafData> leafs;
        public List<ResearchTreeRecord> connections;
	}
}
