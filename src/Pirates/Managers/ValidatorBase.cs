/*
 * Defines the shared requirement check. Subclasses supply the current value through GetCurrentItem
 * and provide their own message keys, and Validate compares that value with the required one.
 */
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public abstract class ValidatorBase : IInitialize
    {
        protected abstract string ValidMessageKey { get; }

        protected abstract string InvalidMessageKey { get; }
        
        protected RequirementActorRecord ActorRecord;

        protected RequirementItemRecord ItemRecord;

        public virtual bool Validate(RequirementActorRecord actorRecord, RequirementItemRecord itemRecord,
            out ValidationResult result)
        {
            // The records are stored before GetCurrentItem runs, because subclasses read
            // ItemRecord there.
            ActorRecord = actorRecord;
            ItemRecord = itemRecord;
            result = new ValidationResult
            {
                ActorRecord = actorRecord,
                RequirementItemRecord = ItemRecord,
                CurrentItemRecord = GetCurrentItem(),
            };

            // Equal values pass: with a required value of 5, a current value of 5 is valid and 4
            // is not. GetCurrentItem must not return null here.
            if (result.CurrentItemRecord.value < result.RequirementItemRecord.value)
            {
                result.IsValid = false;
                result.MessageKey = InvalidMessageKey;
            }
            else
            {
                result.IsValid = true;
                result.MessageKey = ValidMessageKey;
            }

            return result.IsValid;
        }

        protected abstract RequirementItemRecord GetCurrentItem();

        public override void Dispose()
        {
        }
    }
}
