/*
 * Read-only record that pairs a connection-line key with a top leaf, a bottom leaf and their row
 * difference. LeafConnectionCollection stores these records and matches lookups against them.
 */
namespace Pirates.UI.Components
{
	public class LeafConnectionStructure
	{
		ConnectionLinesType _key;
		LeafData _topLeaf;
		LeafData _bottomLeaf;
		int _levelDifference;

		public LeafConnectionStructure(ConnectionLinesType key, LeafData topLeaf, LeafData bottomLeaf, int levelDifference)
		{
			_key = key;
			_topLeaf = topLeaf;
			_bottomLeaf = bottomLeaf;
			_levelDifference = levelDifference;
		}

		public ConnectionLinesType Key
		{
			get{ return _key; }
		}

		public LeafData TopLeaf
		{
			get{ return _topLeaf; }
		}

		public LeafData BottomLeaf
		{
			get{ return _bottomLeaf; }
		}

		public int LevelDifference
		{
			get{ return _levelDifference; }
		}
	}
}
