/*
 * Queues tutorial steps 20, 21 and 22 and completes at once. It also holds a save and restore pair
 * for unit production times. SetAllCreationTimesToSecond records each produce-time record under an
 * id_level key and sets its time to 3. RestoreCreationTimes, called from Dispose, writes back only
 * the times that were recorded.
 */
using Pirates.Types;
using Records.Initialization;
using Injection;
using System.Collections.Generic;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep19 : TutorialAction
    {
        [Inject]
        private TimeForActionsRecordMap _timeForActionsRecordMap;

        private readonly Dictionary<string, int> _timesMap;

        public TutorialStep19()
        {
            _timesMap = new Dictionary<string, int>();
        }

        public override void Dispose()
        {
            base.Dispose();

            RestoreCreationTimes();
        }

        public override bool Do()
        {
            AddAction(new TutorialNextStepAction(20));
            AddAction(new TutorialNextStepAction(21));
            AddAction(new TutorialNextStepAction(22));

            Complete(true);
            return true;
        }

        private void SetAllCreationTimesToSecond()
        {
            TimeForActionRecord[] timeForActionRecords = _timeForActionsRecordMap.GetTimeForAction(GameObjectType.Unit, GameActionType.Produce);
            foreach (TimeForActionRecord item in timeForActionRecords)
            {
                // Dictionary.Add throws if two records produce the same id_level key.
                _timesMap.Add(GetKey(item), item.time);
                item.time = 3;
            }
        }

        private void RestoreCreationTimes()
        {
            TimeForActionRecord[] timeForActionRecords = _timeForActionsRecordMap.GetTimeForAction(GameObjectType.Unit, GameActionType.Produce);
            foreach (TimeForActionRecord item in timeForActionRecords)
            {
                string key = GetKey(item);
                // Records without a saved entry keep their current time, so restoring with an
                // empty map changes nothing.
                if (_timesMap.ContainsKey(key))
                    item.time = _timesMap[GetKey(item)];
            }
        }

        private string GetKey(TimeForActionRecord item)
        {
            // Example: id 7 at level 2 gives the key "7_2".
            return string.Format("{0}_{1}", item.id, item.level);
        }
    }
}
