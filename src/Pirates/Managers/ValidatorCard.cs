/*
 * Checks a card requirement by comparing the card's level, looked up by the required id, with the
 * required value; a failure reports the open-card message key.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public class ValidatorCard : ValidatorBase
    {
        [Inject] private CardManager _cardManager;

        protected override string ValidMessageKey
        {
            get { return "ValidItemValue"; }
        }

        protected override string InvalidMessageKey
        {
            get { return "OpenCardRequirenment"; }
        }

        protected override RequirementItemRecord GetCurrentItem()
        {
            // Type and id are copied from the requirement so the result describes the same item.
            var level = _cardManager.GetLevelById(ItemRecord.id);

            var requirementString = new RequirementItemRecord
            {
                type = ItemRecord.type,
                id = ItemRecord.id,
                value = level,
            };

            return requirementString;
        }
    }
}
