/*
 * Lists active fights, each with the enemy's player details, an attack flag, a time and a march
 * id.
 */
using Locations.Logics;
using Pirates.Net.Summary;

namespace Net {
	public class ActiveFightsSummary {
		public ActiveFight[] items;
	}

	public class ActiveFight {
		public long id;
		public DetailedPlayerInfo enemy;
		public bool isAttack;
		public int time;
		public int marchId;
	}
}
