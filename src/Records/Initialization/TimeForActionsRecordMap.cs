/*
 * Looks up action durations by actor, action, id and optionally level. Each query first calls the
 * initialization manager's TryToInit with this map, and IsNeedToInit stays true until Parse stores
 * a non-null array.
 */
#region using

using System.Linq;
using Injection;
using Pirates.Managers;
using Pirates.Types;

#endregion

namespace Records.Initialization {
    public class TimeForActionRecord {
        public GameObjectType actor;
        public GameActionType action;
        public int id;
        public int level;
        public int time;
    }

    public class TimeForActionsRecordMap : IParse {
        [Inject] private InitializationManager _initializationManager;
        private TimeForActionRecord[] _collection;

        public bool IsNeedToInit => null == _collection;

        public void Parse(object timeActions) {
            _collection = (TimeForActionRecord[])timeActions;
        }

        public TimeForActionRecord GetTimeForAction(int id, int level, GameObjectType objectType
            , GameActionType actiontype) {
            // Returns null only when nothing is loaded; with data but no match it returns a new
            // record whose fields are all default, so time reads 0.
            TryToInit();
            if (_collection == null) return null;
            return _collection.FirstOrDefault(x => x.id == id && x.level == level && x.actor == objectType && x.action == actiontype) ??
                    new TimeForActionRecord();
        }
        
        /// <summary>
        /// Ignores level, so when one id has several levels the first in array order wins.
        /// </summary>
        public TimeForActionRecord GetTimeForAction(int id, GameObjectType objectType
            , GameActionType actiontype) {
            TryToInit();
            if (_collection == null) return null;
            return _collection.FirstOrDefault(x => x.id == id && x.actor == objectType && x.action == actiontype) ??
                    new TimeForActionRecord();
        }
        
        /// <summary>
        /// Returns every match, possibly an empty array, or null when nothing is loaded.
        /// </summary>
        public TimeForActionRecord[] GetTimeForAction(GameObjectType objectType
            , GameActionType actiontype) {
            TryToInit();
            if (_collection == null) return null;
            return _collection.Where(x => x.actor == objectType && x.action == actiontype).ToArray();
        }

        private void TryToInit() => _initializationManager.TryToInit<TimeForActionRecord[]>(this);
    }
}
