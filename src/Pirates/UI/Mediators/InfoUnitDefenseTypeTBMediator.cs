/*
 * Shows a unit's defense type as localized text by mapping the defenseType of the chosen level to
 * one of three localization keys.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Records;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUnitDefenseTypeTBMediator : CreateTroopsTBBaseMediator
    {
        [Inject]
        private LocalizationManager _localizationManager;

        private Dictionary<int, string> _targetKey;

        public InfoUnitDefenseTypeTBMediator()
        {
            _targetKey = new Dictionary<int, string>();
            _targetKey.Add(1, "defense_type_1");
            _targetKey.Add(2, "defense_type_2");
            _targetKey.Add(3, "defense_type_3");
        }

        public override void SetUnitData(UnitRecord record, int unitLevel)
        {
            UnitLevelRecord info = record.GetLevelInfo(unitLevel);
            string key;

            // Values outside 1 to 3 have no key, so the view keeps whatever text it showed before.
            if(_targetKey.TryGetValue(info.defenseType, out key))
            {
                _view.SetParameterText(_localizationManager.Get(key));
            }
        }
    }
}
