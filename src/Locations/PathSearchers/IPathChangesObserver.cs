/*
 * Receives notice that the move mask changed or a wall was removed.
 */
namespace Locations.PathSearchers
{
	public interface IPathChangesObserver
	{
		void MoveMaskChanged();
		void WallRemoved(Point coords);
	}
}
