/*
 * Checks a building-level requirement against the current location, where the met level is the
 * highest level among buildings with the required id. Validate adds two failing cases to the base
 * rule: a missing location, and a landscape building above the required level. GetCurrentItem
 * stores the highest building in a field, and CheckLandscape reads that field within the same
 * Validate call.
 */
using Injection;
using Locations;
using Locations.Managers;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine.Assertions;

namespace Pirates.Managers
{
    public class ValidatiorBuildingLevel : ValidatorBase
    {
        [Inject] private LocationModel _locationModel;
        private LocationBuilding _requirementBuilding;

        protected override string ValidMessageKey
        {
            get { return "ValidItemValue"; }
        }

        protected override string InvalidMessageKey
        {
            get { return "InvalidItemValue"; }
        }

        public override bool Validate(RequirementActorRecord actorRecord, RequirementItemRecord itemRecord,
            out ValidationResult result)
        {
            ActorRecord = actorRecord;
            ItemRecord = itemRecord;
            result = new ValidationResult
            {
                ActorRecord = actorRecord,
                RequirementItemRecord = ItemRecord,
                CurrentItemRecord = GetCurrentItem(),
            };

            // The null test comes first because reading value from a null record would throw. For
            // example, with a required level of 2, a landscape building at level 3 fails and one
            // at level 2 passes.
            if (result.CurrentItemRecord == null ||
                result.CurrentItemRecord.value < result.RequirementItemRecord.value ||
                CheckLandscape(_requirementBuilding, result.CurrentItemRecord, result.RequirementItemRecord))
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

        protected override RequirementItemRecord GetCurrentItem()
        {
            // Returns null here, so Validate reports the requirement as not met.
            if (_locationModel.Current == null)
            {
                Common.Utilities.Logger.LogException(new System.NullReferenceException());
                return null;
            }

            var buildingMananger = _locationModel.Current.Managers.Get<LocationBuildingManager>();
            var record = ItemRecord;
            // The pooled list is pushed back on both return paths, and the buildings are not used
            // after either push.
            var buildings = buildingMananger.GetByBuildingId(record.id, ListPool<LocationBuilding>.Pop());

            // Having no building with this id counts as level 0, which passes only a required
            // value of 0 or less.
            if (buildings.Count == 0)
            {
                ListPool.Push(buildings);
                return new RequirementItemRecord
                {
                    type = record.type,
                    id = record.id,
                    value = 0
                };
            }

            var maxLevel = 0;

            foreach (var building in buildings)
            {
                // The strict comparison keeps the first building of the highest level, and
                // buildings at level 0 or below are never chosen. For levels 2, 3 and 3, the first
                // level-3 building is selected.
                if (maxLevel < building.Level)
                {
                    maxLevel = building.Level;
                    _requirementBuilding = building;
                }
            }
            ListPool.Push(buildings);

            return new RequirementItemRecord
            {
                type = record.type,
                id = record.id,
                value = maxLevel,
            };
        }

        private bool CheckLandscape(LocationBuilding building, RequirementItemRecord currentItem,
            RequirementItemRecord requirementItem)
        {
            // A true result means failure: a landscape building must sit exactly at the required
            // level, not above it.
            return building != null && building.Type == BuildingType.Landscape &&
                   currentItem.value > requirementItem.value;
        }
    }
}
