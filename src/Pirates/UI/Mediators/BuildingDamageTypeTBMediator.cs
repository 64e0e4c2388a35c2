/*
 * Shows whether a building's current-level damage type hits one target or an area. The level's
 * damageTypeId is looked up in the injected fights data, and a positive splash radius picks the
 * Area key; otherwise the Single key is used.
 */
using Injection;
using Locations;
using Pirates.Records;

namespace Pirates.UI.Mediators
{
    public class BuildingDamageTypeTBMediator : InfoUpgardeTextMediatorBase
    {
        [Inject]
        private global::Records.Initialization.FightsDataRecordMap _fightsDataRecordMap;

        public BuildingDamageTypeTBMediator()
		{

		}

		public override void SetBuilding(LocationBuilding currentBuilding)
		{
			if (currentBuilding == null)
			{
				return;
			}
			
			BuildingRecord record = currentBuilding.BuildingInfo;
            var damageRecord = _fightsDataRecordMap.GetDamageById(record.GetLevel(currentBuilding.Level).damageTypeId);
            // The label stays empty when no damage record matches the id, and that empty key is
            // still passed to the localization lookup.
            string label = string.Empty;
            if (damageRecord != null)
            {
                label = damageRecord.splashRadius > 0 ? UIText.Area : UIText.Single;
            }
            _view.SetParameterText(_localizationManager.Get(label));
		}
	}
}
