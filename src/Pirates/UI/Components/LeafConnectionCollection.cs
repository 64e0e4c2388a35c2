/*
 * Stores connection-line keys registered for pairs of leaves and looks one up by matching both
 * leaves and their row distance. The lookup scans entries in insertion order, returns the first
 * match, and returns None when nothing matches or nothing is registered.
 */
using System.Collections.Generic;

namespace Pirates.UI.Components
{
	public class LeafConnectionCollection
	{
		private List<LeafConnectionStructure> _list = new List<LeafConnectionStructure>();

		public LeafConnectionCollection()
		{

		}

		public void Register(ConnectionLinesType key, LeafData topItem, LeafData bottomItem, int levelDifference)
		{
			_list.Add(new LeafConnectionStructure(key, topItem, bottomItem, levelDifference));
		}

		public ConnectionLinesType GetKey(LeafData topLeaf, LeafData bottomLeaf)
		{
			foreach(LeafConnectionStructure connectionStructure in _list)
			{
				int levelDifference = bottomLeaf.rowIndex - topLeaf.rowIndex;
				// Leaf equality compares only countInRow and positionInRow, so a leaf from another
				// row in the same slot also matches.
				if(topLeaf.Equals(connectionStructure.TopLeaf) &&
					bottomLeaf.Equals(connectionStructure.BottomLeaf) &&
						levelDifference == connectionStructure.LevelDifference)
				{
					return connectionStructure.Key;
				}
			}
			return ConnectionLinesType.None;
		}

		public void Clear()
		{
			this._list.Clear();
		}
	}
}
