/*
 * Wraps one object placed on the map (a deposit, an NPC or a user) and records its kind. Each
 * constructor overload sets Type, and the cell's position is always read from the wrapped data's
 * coords.
 */
namespace Map
{
    public class MapCell
    {
        public MapCell(MapDeposit data)
        {
            ObjectId = data.objectId;
            Data = data;

            Type = MapCellType.Deposit;
        }

        public MapCell(MapNpc data)
        {
            ObjectId = data.objectId;
            Data = data;

            Type = MapCellType.Npc;
        }

        public MapCell(MapUser data)
        {
            // User cells take their ObjectId from the user's id field rather than from an
            // objectId.
            ObjectId = data.id;
            Data = data;

            Type = MapCellType.User;
        }


        public bool IsMarkedToRemove { get; private set; }
        public void MarkToRemove()
        {
            IsMarkedToRemove = true;
        }

        public Point Coords { get { return Data.coords; } }
        public MapCellType Type { get; private set; }
        public MapData Data { get; private set; }
        public int ObjectId { get; private set; }

        public T GetData<T>() where T : MapData
        {
            // The cast throws InvalidCastException when T does not match the actual data type.
            return (T)Data;
        }
    }
}
