/*
 * Describes the attacking side of a fight as plain data: player info, marches, heroes, per-march
 * buff groups, units and spells. The helpers filter units by owner and flatten one march's buffs.
 */
using System.Linq;
using Pirates;
using Pirates.Types;

namespace Locations.Battle
{
	public class FightAttackerRecord
	{
		public Pirates.Net.Summary.DetailedPlayerInfo player;
		public FightMarchRecord[] marches;
		public FightHeroRecord[] heroes;
		public FightBuffsRecord[] buffs;
		public FightItemRecord[] units;
		public FightItemRecord[] spells;
		
		public bool HasMarches
		{
			get { return marches != null && marches.Length > 0; }
		}
		
		public FightItemRecord[] GetUnits(int ownerId)
		{
			return units.Where(i => i.ownerId == ownerId).ToArray();
		}
		
		public FightBuffRecord[] GetBuffs(int marchId)
		{
			// Groups with null items are skipped before flattening, so a march without buffs gives
			// an empty array.
			return buffs
				.Where(b => b.marchId == marchId && b.items != null)
				.SelectMany(b => b.items)
				.ToArray();
		}
	}
	
	public class FightBuffRecord 
	{
		public GameObjectType actor;
		public int id;
		public BuffType buff;
		public Pirates.Managers.BuffMathType valueType;
		public double value;
		
		public FightBuffRecord() 
		{
		}
		
		public bool Suitable(GameObjectType actor, BuffType buffType, int id)
		{
			// An id of zero or less matches any id: a buff with id 0 suits id 42, one with id 5
			// suits only 5.
			return this.actor == actor && this.buff == buffType && (this.id <= 0 || this.id == id);
		}
	}
	
	public class FightBuffsRecord
	{
		public int marchId;
		public FightBuffRecord[] items;
	}
}
