/*
 * Text-row mediator that labels a building's damage as area or single. It takes level 1's damage
 * type id and looks up the matching record in the fights data map.
 */
using Pirates.Records;
using Injection;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingDamageTypeTBMediator : InfoBuildingTextMediatorBase
    {
        [Inject]
        private global::Records.Initialization.FightsDataRecordMap _fightsDataRecordMap;

        public InfoBuildingDamageTypeTBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;
            
            var record = _fightsDataRecordMap.GetDamageById(buildingRecord.GetLevel(1).damageTypeId);
            
            string key = string.Empty;
            if (record != null)
            {
                // A positive splash radius picks the Area key, and zero or less picks Single. With
                // no record the key stays empty, and that empty key is still passed to
                // localization.
                key = record.splashRadius > 0 ? UIText.Area : UIText.Single;
            }

            this._view.SetParameterText(this._localizationManager.Get(key));
        }
    }
}
