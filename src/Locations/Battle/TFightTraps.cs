/*
 * Typed actor list that holds the fight's traps and adds nothing else.
 */
using Locations.Battle;
using Pirates.Types;
using Locations.PathSearchers;
using Pirates.Records;

namespace Locations.Battle
{
	public class TFightTraps: TFightActorsList<TFightTrapBase>
	{
		public TFightTraps()
		{
		}
	}
}
