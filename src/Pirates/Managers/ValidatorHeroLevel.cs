/*
 * Checks a hero-level requirement against the hero's current level, which does not depend on the
 * requirement's id.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public class ValidatorHeroLevel : ValidatorBase
    {
        [Inject] private HeroManager _heroManager;

        protected override string ValidMessageKey
        {
            get { return "Hero level ValidItemValue"; }
        }

        protected override string InvalidMessageKey
        {
            get { return "Hero level InvalidItemValue"; }
        }

        protected override RequirementItemRecord GetCurrentItem()
        {
            // A hero level of 7 meets any required value of 7 or less.
            var level = _heroManager.Level;

            // Type and id are echoed from the requirement only so the result mirrors it; the
            // comparison uses value alone.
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
