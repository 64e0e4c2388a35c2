/*
 * Checks whether game actions meet their requirements by routing each requirement to a validator
 * chosen by actor type, action type and requirement type. Initialize fills a dictionary keyed by a
 * hash of those three values and then injects dependencies into every validator, so validation
 * must not run before Initialize. A requirement lookup yields an actor record whose items, after
 * filtering, are checked one by one; the per-item results are collected and the overall answer is
 * false if any item fails. A combination with no registered validator is logged and reported as
 * valid.
 */
using Managers;
using Pirates.Records;
using Pirates.Utilities;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Context;
using Pirates.Types;
using Injection;

namespace Pirates.Managers
{
    public class ValidationManager : Manager
    {
        [Inject]
        private IContext _context;
        [Inject]
        RequirementRecordMap RequirementRecordMap;

        private Dictionary<int, ValidatorBase> _validator;

        public ValidationManager() : base()
        {
            _validator = new Dictionary<int, ValidatorBase>();
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every triple registered here must hash to a
        /// distinct value and this must run only once per instance. Each key gets its own new
        /// validator instance, even where the class repeats.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.Produce, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.Produce, (int)RequirementType.Building, HashType.Shift), new ValidatiorBuildingLevel());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeType, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeType, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeLevel, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeLevel, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeLevel, (int)RequirementType.Building, HashType.Shift), new ValidatiorBuildingLevel());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, (int)RequirementType.Card, HashType.Shift), new ValidatorCard());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, (int)RequirementType.Building, HashType.Shift), new ValidatiorBuildingLevel());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Card, (int)GameActionType.ChangeLevel, (int)RequirementType.Researcher, HashType.Shift), new ValidatorResearcher());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Unit, (int)GameActionType.Produce, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.TimeQuest, (int)GameActionType.Complete, (int)RequirementType.Resource, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.HeroItem, (int)GameActionType.Produce, (int)RequirementType.Resource, HashType.Shift), new ValidatorMaterialValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.HeroItem, (int)GameActionType.Produce, (int)RequirementType.Hero, HashType.Shift), new ValidatorHeroLevel());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.HeroItem, (int)GameActionType.Produce, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Hero, (int)GameActionType.Produce, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Hero, (int)GameActionType.Produce, (int)RequirementType.Card, HashType.Shift), new ValidatorCard());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Hero, (int)GameActionType.ChangeLevel, (int)RequirementType.Item, HashType.Shift), new ValidatorItemValue());
            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Hero, (int)GameActionType.ChangeLevel, (int)RequirementType.Card, HashType.Shift), new ValidatorCard());

            _validator.Add(Int3HashCode.GetHashCode((int)GameObjectType.Building, (int)GameActionType.ChangeLevel, (int)RequirementType.Builder, HashType.Shift), new ValidationBuilder());

            // The validators are created with new, so their injected fields stay empty until this
            // loop runs; ValidationBuilder, for one, gets its location model here.
            foreach (ValidatorBase item in _validator.Values)
            {
                _context.Injector.Inject(item);
            }
        }

        public List<ValidationResult> Validate(List<ValidationResult> validation)
        {
            return validation;
        }

        /// <summary>
        /// An action with no requirement record for that id, level and instant flag passes, with an
        /// empty result list.
        /// </summary>
        public bool Validate(GameObjectType actorType, GameActionType actionType, int id, int level, bool instant, RequirementItemFilter filter, out List<ValidationResult> validatorResult)
        {
            RequirementActorRecord actorRecord = RequirementRecordMap.Get(actorType, actionType, id, level, instant);

            if (actorRecord != null)
            {

                return Validate(actorRecord, filter, out validatorResult);
            }

            validatorResult = new List<ValidationResult>();
            return true;
        }

        public bool Validate(RequirementActorRecord actorRecord, RequirementItemRecord itemRecord, out ValidationResult validatorResult)
        {
            validatorResult = new ValidationResult();
            ValidatorBase validator;
            // The key is rebuilt with the same hash and shift mode used at registration, so actor,
            // action and item type must match a registered triple exactly.
            if (_validator.TryGetValue(Int3HashCode.GetHashCode((int)actorRecord.actor, (int)actorRecord.action, (int)itemRecord.type, HashType.Shift), out validator))
            {
                if (!validator.Validate(actorRecord, itemRecord, out validatorResult))
                {
                    return false;
                }
                return true;
            }
            // An unknown combination does not block the action: the result copies the requirement
            // as the current value, is marked valid and carries the not-found message key.
            Logger.LogError("actor: " + actorRecord.actor + " action: " + actorRecord.action + " type: " + itemRecord.type + " validator_not_found");
            validatorResult.ActorRecord = actorRecord;
            validatorResult.RequirementItemRecord = itemRecord;
            validatorResult.CurrentItemRecord = itemRecord;
            validatorResult.IsValid = true;
            validatorResult.MessageKey = "validator_not_found";
            return true;
        }

        /// <summary>
        /// Items the filter rejects are skipped and produce no result. Every accepted item is
        /// validated and listed even after one fails, so the list reports each failure.
        /// </summary>
        public bool Validate(RequirementActorRecord actorRecord, RequirementItemFilter filter, out List<ValidationResult> list)
        {
            list = new List<ValidationResult>();
            bool result = true;
            foreach (RequirementItemRecord item in EnumerablePool.Enumerator(actorRecord.items))
            {
                if (filter.Compare(item))
                {
                    ValidationResult validatorResult;
                    if (!Validate(actorRecord, item, out validatorResult))
                        result = false;
                    list.Add(validatorResult);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a throwaway actor record in which each dictionary entry becomes a Resource
        /// requirement, with the key as item id and the value as the required amount, then
        /// validates every item through the validator registered for the given object, action and
        /// Resource. For instance, an entry 3 → 500 becomes a requirement with id 3 and value 500.
        /// </summary>
        public bool ValidateCustomResourceCount(Dictionary<int, int> resources, out List<ValidationResult> validatorResult, GameActionType actionType, GameObjectType objectType)
        {
            validatorResult = new List<ValidationResult>();
            bool result = true;
            RequirementItemRecord[] items = new RequirementItemRecord[resources.Count];
            // The pairs array and the items array share length and order, so index i matches one
            // dictionary entry to one record.
            KeyValuePair<int, int>[] pairs = resources.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                RequirementItemRecord record = new RequirementItemRecord();
                record.id = pairs[i].Key;
                record.value = pairs[i].Value;
                record.type = RequirementType.Resource;
                items[i] = record;
            }

            RequirementActorRecord actorRecord = new RequirementActorRecord();
            actorRecord.actor = objectType;
            actorRecord.action = actionType;
            actorRecord.items = items;

            // No filter applies here, and a combination with no registered validator is logged for
            // each item but still passes.
            foreach (RequirementItemRecord item in actorRecord.items)
            {
                ValidationResult validationResult;
                if (!Validate(actorRecord, item, out validationResult))
                {
                    result = false;
                }
                validatorResult.Add(validationResult);
            }

            return result;
        }
    }
}
