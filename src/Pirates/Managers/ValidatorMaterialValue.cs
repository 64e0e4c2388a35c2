/*
 * Checks a material requirement against the total the user holds across all its levels.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public class ValidatorMaterialValue : ValidatorBase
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
            
            Dictionary<int, int> value = storage.GetItemLevelValue(ItemRecord.id);

            var allLevelCount = 0;
            
            // Only positive values are summed and the keys are ignored, so values 3, 0, -1 and 2
            // give a total of 5. An empty dictionary gives 0.
            foreach (var level in value.Values)
            {
                if (level>0)
                {
                    allLevelCount += level;
                }
            }
            
            // ValidatorBase compares this total with the required value.
            var requirementString = new RequirementItemRecord
            {
                type = ItemRecord.type,
                id = ItemRecord.id,
                value = allLevelCount,
            };

            return requirementString;
        }
    }
}
