/*
 * Pairs a user id with a march id for one side of a fight.
 */
using Pirates;

namespace Locations.Battle
{
	public class FightMarchRecord
	{
		public int userId;
		public int marchId;
	}
}
