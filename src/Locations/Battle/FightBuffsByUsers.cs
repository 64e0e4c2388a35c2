/*
 * Dictionary from an int key to a FightBuffsInfo, adding nothing else.
 */
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
    public class FightBuffsByUsers : Dictionary<int, FightBuffsInfo>
    {
    }
}
