/*
 * Plain data for one fight item: owner and march, object id, position and belonging, then id,
 * level and count. Copy builds a new record with the same values.
 */
namespace Locations.Battle
{
	public class FightItemRecord
	{
		public int ownerId;
		public int marchId;
		
		public int objectId;
		public int position;
		public TItemBelongsToType belongsTo;
		
		public int id;
		public int level;
		public int count;
		
		/// <summary>
		/// Copies every field, marchId included.
		/// </summary>
		public FightItemRecord Copy()
		{
			return new FightItemRecord()
			{
				ownerId = this.ownerId,
				marchId = this.marchId,
				objectId = this.objectId,
				position = this.position,
				belongsTo = this.belongsTo,
				id = this.id,
				level = this.level,
				count = this.count
			};
		}
	}
}
