
/*
 * Exposes LocationObject cast to LocationUnit; any other object type makes the cast throw.
 */
namespace Locations.Components
{
    public class LocationUnitComponent : LocationObjectComponent
    {
        public LocationUnit LocationUnit
        {
            get
            {
                return (LocationUnit)LocationObject;
            }
        }
    }
}
