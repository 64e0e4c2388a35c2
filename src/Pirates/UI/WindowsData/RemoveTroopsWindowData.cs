/*
 * Immutable input for the troop removal dialog: unit id, level, maximum removable count and the
 * callback that receives the chosen amount. Values are fixed by the constructor and exposed only
 * through getters.
 */
using Common.Data;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class RemoveTroopsWindowData : WindowData
    {
        private int _id;
        private int _level;
        private int _maxCount;
        private RemoveUnitCallback _removeCallback;
        
        public RemoveTroopsWindowData(int id, int level, int maxCount, RemoveUnitCallback removeCallback)
        {
            _id = id;
            _level = level;
            _maxCount = maxCount;
            _removeCallback = removeCallback;
        }

        public int Id { get { return _id; } }
        public int Level { get { return _level; } }
        public int MaxCount { get { return _maxCount; } }

        public RemoveUnitCallback RemoveCallback { get { return _removeCallback; } }

        /// <summary>
        /// Receives the id, level and count the player confirmed. It is not called when the count
        /// is zero.
        /// </summary>
        public delegate void RemoveUnitCallback(ItemLevelCount removeUnit);
    }
}
