/*
 * Takes a resource or item count out of the player's storage as one pipeline step; Do decreases it
 * at once and returns true, so Start completes the action immediately.
 */
using Injection;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Takes a resource or item count from the player's storage.
    /// </summary>
    public class DecreaseResources : ActionBase
    {
        [Inject]
        private ItemManager _itemManager;

        private readonly int _resourceId;
        private readonly int _value;
        private readonly int _level;

        /// <summary>
        /// Level defaults to 1 when the caller leaves it out.
        /// </summary>
        public DecreaseResources(int resourceId, int value, int level = 1)
        {
            _resourceId = resourceId;
            _value = value;
            _level = level;
        }

        public override bool Do()
        {
            _itemManager.UserStorage.DecreaseItemValue(_resourceId, _value, _level);
            return true;
        }
    }
}
