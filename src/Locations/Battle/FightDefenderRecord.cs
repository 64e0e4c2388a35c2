/*
 * Describes the defending side of a fight as plain data: location template, buildings, units,
 * player, marches, heroes and per-march buff groups.
 */
using Pirates;
using System.Linq;

namespace Locations.Battle
{
	public class FightDefenderRecord
	{
		public FightLocationTemplateRecord template;
		public FightBuildingRecord[] buildings;
		public FightItemRecord[] units;
		public Pirates.Net.Summary.DetailedPlayerInfo player;
		public FightMarchRecord[] marches;
		public FightHeroRecord[] heroes;
		public FightBuffsRecord[] buffs;
		
		public bool HasMarches
		{
			get { return marches != null && marches.Length > 0; }
		}

		public FightBuffRecord[] GetBuffs(int marchId)
		{
			// Flattens every buff group tagged with this march into one array.
			return buffs
				.Where(b => b.marchId == marchId)
				.SelectMany(b => b.items)
				.ToArray();
		}
	}
}
