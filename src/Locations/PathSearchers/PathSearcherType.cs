/*
 * Selects which path search variant a searcher uses.
 */
namespace Locations.PathSearchers
{
	public enum PathSearcherType
	{
		Default,
		WallBreaker,
		Hero,
		GroundUnit,
	}
}
