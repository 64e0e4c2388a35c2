/*
 * Checks an item requirement by comparing the quantity stored for the required id in the user's
 * storage with the required value.
 */
using Injection;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public class ValidatorItemValue : ValidatorBase
    {
        [Inject] private ItemManager _itemManager;

        protected override string ValidMessageKey
        {
            get { return "ValidItemValue"; }
        }

        protected override string InvalidMessageKey
        {
            get { return "InvalidItemValue"; }
        }

        protected override RequirementItemRecord GetCurrentItem()
        {
            var storage = _itemManager.UserStorage;
            
            // The result is wrapped with the requirement's type and id, and ValidatorBase passes
            // it when it is at least the required value.
            var value = storage.GetItemValue(ItemRecord.id, 1);
            
            var requirementString = new RequirementItemRecord
            {
                type = ItemRecord.type,
                id = ItemRecord.id,
                value = value,
            };

            return requirementString;
        }
    }
}
