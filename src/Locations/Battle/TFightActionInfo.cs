/*
 * Read-only record of one user action in a fight. Its type, step, id, level, count, owner, order
 * and coordinates are fixed in the constructor and are exposed only through getters. It can be
 * built from separate values or from a FightActionRecord, whose owner and order fields become
 * OwnerID and OrderID.
 */
namespace Locations.Battle
{
	public class TFightActionInfo
	{
		private TUserActionType _type;
		private Point FCoords;
		private int FStep;
		private int FID;
		private int FLevel;
		private int FCount;
		private int FOwnerID;
		private int FOrderID;

		public TFightActionInfo(TUserActionType AType, int AStep, int AID, int ALevel, int ACount, int AOwnerID, int AOrderID, Point ACoords)
		{
            _type = AType;
            FStep = AStep;
            FID = AID;
            FLevel = ALevel;
            FCount = ACount;
            FOwnerID = AOwnerID;
            FOrderID = AOrderID;
            FCoords = ACoords;
		}

		public TFightActionInfo(FightActionRecord packet) : this(packet.type, packet.step, packet.id, packet.level, packet.count, packet.owner, packet.order, packet.coords)
		{
		}

		public TUserActionType ActionType
		{
			get
			{
				return _type;
			}
		}

		public int Step
		{
			get
			{
				return FStep;
			}
		}

		public int ID
		{
			get
			{
				return FID;
			}
		}

		public int Level
		{
			get
			{
				return FLevel;
			}
		}

		public int Count
		{
			get
			{
				return FCount;
			}
		}

		public int OwnerID
		{
			get
			{
				return FOwnerID;
			}
		}

		public int OrderID
		{
			get
			{
				return FOrderID;
			}
		}

		public Point Coords
		{
			get
			{
				return FCoords;
			}
		}
	}
}
