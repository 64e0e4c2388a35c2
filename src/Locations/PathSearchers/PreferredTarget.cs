/*
 * Target category a path search may prefer, with None for no preference.
 */
namespace Locations.PathSearchers
{
	public enum PreferredTarget
	{
		None,
		Resources,
		Defense,
		Wall,
	}
}
