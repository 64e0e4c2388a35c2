/*
 * A unit record extended with a name, experience and hit points.
 */
using Pirates;

namespace Locations.Battle
{
	public class FightHeroRecord : FightItemRecord
	{
		public string name;
		public int exp;
		public int hp;
	}
}
