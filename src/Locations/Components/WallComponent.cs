/*
 * Chooses which wall piece the building view shows from a WallViewDirection, and reapplies it
 * whenever the view is rebuilt. A dirty flag marks that the view does not yet show the current
 * direction. Set clears the flag only after the view proved to be a LocationWallView and was
 * updated, so a later call retries.
 */
using Pirates.Managers;
using Pirates.Records.Initialization;

namespace Locations.Components
{
    public class WallComponent : LocationBuildingComponent
    {
        private bool _invalidated;

        public WallComponent()
        {
            Direction = WallViewDirection.NotSet;
            _invalidated = false;
        }

        protected override void Initialize()
        {
            // A rebuilt view needs the current direction applied again, which the handler forces.
            LocationObject.VIEW_UPDATED += LocationObjectViewUpdated;
        }

        public void Set(WallViewDirection direction)
        {
            if (Direction != direction)
            {
                Direction = direction;
                _invalidated = true;
            }

            if (_invalidated)
            {
                var wallView = LocationBuilding.LocationObjecView as LocationWallView;
                // A view of another type keeps the flag set, so the next Set call retries.
                if (wallView != null)
                {
                    switch (Direction)
                    {
                        case WallViewDirection.One:
                            wallView.SetOne();
                            break;

                        case WallViewDirection.Left:
                            wallView.SetLeft();
                            break;

                        case WallViewDirection.LeftEdge:
                            wallView.SetLeftEdge();
                            break;

                        case WallViewDirection.Right:
                            wallView.SetRight();
                            break;

                        case WallViewDirection.RightEdge:
                            wallView.SetRightEdge();
                            break;

                        case WallViewDirection.All:
                            wallView.SetAll();
                            break;
                    }
                    // NotSet has no case, so the flag is cleared without changing the view.
                    _invalidated = false;
                }
            }
        }

        public WallViewDirection Direction
        {
            get;
            private set;
        }

        public override void Dispose()
        {
            Direction = WallViewDirection.NotSet;
            _invalidated = false;
        }

        private void LocationObjectViewUpdated(LocationObject obj)
        {
            // Marking the flag dirty first makes Set apply even though the direction is unchanged.
            _invalidated = true;
            Set(Direction);
        }
    }
}
