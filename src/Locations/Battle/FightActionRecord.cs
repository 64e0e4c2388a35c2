/*
 * Holds one recorded action of a fight: its TUserActionType, actions key, step, count, coordinates
 * and the item identity taken from a FightItemInfo. FightActionsRecord is a list filled from an
 * array of these records.
 */
using Pirates;
using System.Collections.Generic;

namespace Locations.Battle
{
	public class FightActionRecord
	{
		public TUserActionType type;
		public long actionsKey;
		public int step;
		public int id;
		public int level;
		public int count;
		public int owner;
		public int order;
		public Point coords;
		public bool ignore;
		public int marchId;
		
		public FightActionRecord()
		{
		}
		
		/// <summary>
		/// Copies id, level, owner, order and march from info; ignore keeps its default of false.
		/// </summary>
		public FightActionRecord(TUserActionType actionType, FightItemInfo info, long key, int step, int count, Point coords)
		{
			this.type = actionType;
			this.actionsKey = key;
			this.step = step;
			this.id = info.Id;
			this.level = info.Level;
			this.count = count;
			this.owner = info.OwnerId;
			this.order = info.OrderId;
			this.coords = coords;
			this.marchId = info.MarchId;
		}
	}
	
	public class FightActionsRecord : List<FightActionRecord>
	{
		public FightActionsRecord(FightActionRecord[] actions) : base(actions)
		{
		}
	}
}
