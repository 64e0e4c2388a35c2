/*
 * Merges items of one id and level into items one level higher. It updates local storage at once,
 * sends the server request and announces the result with a HUD message and a sound. All of this
 * happens synchronously in Do, which returns true.
 */
using Common.Data;
using Injection;
using Pirates.UI.HudNotification.Data;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionCombine : ActionBase
    {
        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private global::Net.ServerRequest _serverRequest;

        [Inject]
        private IHudNotification _hudNotification;

        [Inject]
        private GameSoundManager _gameSoundManager;

        private int _id;
        private int _level;
        private int _count;
        /// <summary>
        /// Number of upgraded items to produce; each one consumes _count items of the current
        /// level.
        /// </summary>
        private int _complectsCount;

        /// <summary>
        /// complectsCount defaults to 1, which makes a single combine.
        /// </summary>
        public ActionCombine(int id, int level, int count, int complectsCount = 1)
        {
            _id = id;
            _level = level;
            _count = count;

            _complectsCount = complectsCount;
        }

        public override bool Do()
        {
            // Example: _count 3, _complectsCount 2, _level 1 removes 6 level-1 items from storage.
            ItemLevelCount slot = new ItemLevelCount { id = _id, level = _level, count = _count * _complectsCount };
            // ...and adds 2 level-2 items, the same count the server request and HUD message
            // report.
            ItemLevelCount level1 = new ItemLevelCount { id = _id, level = _level + 1, count = _complectsCount };

            _itemManager.UserStorage.DecreaseItemValue(slot);
            _itemManager.UserStorage.IncreaseItemValue(level1);
            _serverRequest.combineItems(level1);
            // The HUD message is skipped when no notification service was injected, but the
            // storage change, request and sound still happen.
            if (_hudNotification != null)
            {
                _hudNotification.ShowMessage(new HudMessage
                {
                    Type = global::Pirates.UI.HudNotification.Data.NotificationType.CombineResult,
                    ItemInfo = new IdLevelCount { id = level1.id, level = level1.level, count = level1.count }
                });
            }
            _gameSoundManager.CombineItems();
            return true;
        }
    }
}
