/*
 * Supplies the current builder count to the shared validation flow as a Builder requirement record
 * whose value is the number of builders available in the player's own location. Outside the
 * player's own location, or with no current location, it returns a default record instead. The two
 * message keys name the texts for passing and failing results.
 */
using Injection;
using Locations;
using Locations.Logics;
using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    public class ValidationBuilder : ValidatorBase
    {
        [Inject]
        private LocationModel _locationModel;

        protected override string ValidMessageKey
        {
            get { return "ValidBuilderValue"; }
        }

        protected override string InvalidMessageKey
        {
            get { return "InvalidBuilderValue"; }
        }

        protected override RequirementItemRecord GetCurrentItem()
        {
            Location location = _locationModel.Current;
            if (location != null && location.IsSelf)
            {
                LocationBuilderLogic builderLogic = location.Logics.Get<LocationBuilderLogic>();
                RequirementItemRecord record = new RequirementItemRecord();
                record.id = 0;
                record.type = RequirementType.Builder;
                record.value = builderLogic.Available;
                return record;
            }
            return new RequirementItemRecord();
        }
    }
}
