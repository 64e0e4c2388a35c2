/*
 * Declares Entity on Component, LocationObject on Entity, and a standalone LocationComponent.
 */
namespace Locations.Context
{
    public class Entity : Component
    {
    }

    public class LocationObject : Entity
    {
    }

    public class LocationComponent
    {
    }
}
