using Pirates.Types;

namespace Pirates.Managers
{
    /// <summary>
    /// The running process an acceleration item is used on.
    /// </summary>
    public class AcceleratedItem
    {
        public int id;
        public GameObjectType objType;
        public GameActionType actionType;

        public static implicit operator bool(AcceleratedItem item)
        {
            return item != null;
        }
    }
}
