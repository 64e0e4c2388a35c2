/*
 * Carries a healing request for several units as an ItemLevelCount array plus an instant flag,
 * both read-only once constructed.
 */
using Common.Data;

namespace Pirates.Managers.Actions
{
    public class ActionTreatUnitData : ActionData
    {

        private ItemLevelCount[] _units;
        private bool _instant;

        public ActionTreatUnitData(ItemLevelCount[] units, bool instant, bool resourceWasInvalid)
        {
            _units = units;
            _instant = instant;
        }

        public ItemLevelCount[] Units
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
