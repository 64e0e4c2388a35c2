/*
 * Text-row mediator that shows a localized label for the building's targets type. Codes 0 to 3 map
 * to the Any, Ground, Air and All keys; any other code leaves the view text unchanged.
 */
using Pirates.Records;
using Pirates.Types;
using System.Collections.Generic;
using Injection;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingTargetsTBMediator : InfoBuildingTextMediatorBase
    {
        /// <summary>
        /// This class reads its own injected field, not the base class's field of the same name.
        /// </summary>
        [Inject]
        private Pirates.Managers.LocalizationManager _localizationManager;

        private Dictionary<int, string> _targetKey;

        public InfoBuildingTargetsTBMediator() : base()
        {
            this._targetKey = new Dictionary<int, string>();
            this._targetKey.Add(0, UIText.Any);
            this._targetKey.Add(1, UIText.Ground);
            this._targetKey.Add(2, UIText.Air);
            this._targetKey.Add(3, UIText.All);
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            if (buildingRecord == null) return;

            string key;
            if (this._targetKey.TryGetValue(buildingRecord.targetsType, out key)) {
                this._view.SetParameterText(_localizationManager.Get(key));
            }
        }
    }
}
