/*
 * Holds an immutable record of an id, a level, a count and an object type, all set once in the
 * constructor; WindowData carries it as the action-chain target of a window.
 */
using Pirates.Types;

namespace Pirates.Managers
{
    public class ActionChainWindowItemData
    {
        private readonly int _id;
        private readonly int _level;
        private readonly int _count;
        private readonly GameObjectType _objectType;

        /// <summary>
        /// No checks are made, so any values, including zero or negative ones, are stored as given.
        /// </summary>
        public ActionChainWindowItemData(int id, int level, int count, GameObjectType objectType)
        {
            _id = id;
            _level = level;
            _count = count;
            _objectType = objectType;
        }

        public int Id
        {
            get { return _id; }
        }

        public int Level
        {
            get { return _level; }
        }

        public int Count
        {
            get { return _count; }
        }

        public GameObjectType ObjectType
        {
            get { return _objectType; }
        }
    }
}
