/*
 * A list of FightBuildingInfo entries that adds no behaviour of its own.
 */
using System.Collections.Generic;

namespace Locations.Battle
{
    public class FightBuildingsInfo : List<FightBuildingInfo>
    {
    }
}
