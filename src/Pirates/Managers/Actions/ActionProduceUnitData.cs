/*
 * Carries a unit production request: one ItemLevelCount entry naming the units, plus an instant
 * flag. Both are exposed read-only after construction.
 */
using Common.Data;

namespace Pirates.Managers.Actions
{
    public class ActionProduceUnitData : ActionData
    {

        private ItemLevelCount _units;

        private bool _instant;

        public ActionProduceUnitData(ItemLevelCount unit, bool instant)
        {
            _units = unit;
            _instant = instant;
        }

        public ItemLevelCount Units
        {
            get
            {
                return _units;
            }
        }
        
        public bool Instant
        {
            get
            {
                return _instant;
            }
        }
    }
}
