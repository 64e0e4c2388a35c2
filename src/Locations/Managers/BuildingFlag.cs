/*
 * Bit flags for a building; Default combines Event and Geodata, giving 3.
 */
using System;

namespace Locations.Managers
{
    [Flags]
    public enum BuildingFlag
    {
        None = 0,
        Event = 0x1,
        Geodata = 0x2,
        Default = Event | Geodata,
    }
}
