/*
 * Data record for one player base found by a navigator search.
 */
namespace Map
{
	public sealed class MapUserNavigatorData : MapNavigatorData
	{
		public int Id;

		public string Name;

		public string Icon;

		public int ClanId;

		public int BaseLevel;

		public string BaseIcon;
		
		public bool Shield;
	}
}
