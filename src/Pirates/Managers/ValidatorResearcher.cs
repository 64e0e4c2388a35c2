/*
 * Reports a fixed current value of 1, so a requirement passes when its required value is 1 or
 * less. A requirement of 2, for example, fails with the open-card message key.
 */
namespace Pirates.Managers
{
    using Injection;
    using Pirates.Managers;
    using Pirates.Records;
    using Pirates.Types;

    public class ValidatorResearcher : ValidatorBase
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
            var requirementString = new RequirementItemRecord
            {
                type = ItemRecord.type,
                id = ItemRecord.id,
                value = 1,
            };

            return requirementString;
        }
    }
}
