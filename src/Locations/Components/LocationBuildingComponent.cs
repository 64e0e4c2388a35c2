/*
 * Gives a component on a building typed access to it: LocationObject cast to LocationBuilding,
 * which throws for other objects, plus that building's UI controller.
 */
namespace Locations.Components
{
    public class LocationBuildingComponent : LocationObjectComponent
    {
        public LocationBuilding LocationBuilding
        {
            get
            {
                return (LocationBuilding) LocationObject;
            }
        }

        public BuildingUIController UIController
        {
            get
            {
                return LocationBuilding.UIController;
            }
        }
    }
}
