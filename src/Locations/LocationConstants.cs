/*
 * Groups three integer constants: a path grid density and the weights given to walls and
 * buildings.
 */
using Pirates.Managers;

namespace Locations
{
    public class LocationConstants
    {
        public const int PathGridDensity = 8;
        public const int WallWeight      = 2;
        public const int BuildingWeight = 200;
    }
}
