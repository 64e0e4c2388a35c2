/*
 * Carries a craft request: the item id to craft, the ItemLevelCount slots supplied for it, and
 * whether it completes instantly.
 */
using Common.Data;
using Pirates.Managers.Actions;

namespace Pirates.Managers.ActionData
{
    public class ActionCraftData : Pirates.Managers.Actions.ActionData
    {
        public int _id;

        public ItemLevelCount[] _slots;

        public bool _instant;

        public ActionCraftData(int id, ItemLevelCount[] slots, bool instant)
        {
            _id = id;
            _slots = slots;
            _instant = instant;
        }
    }
}
