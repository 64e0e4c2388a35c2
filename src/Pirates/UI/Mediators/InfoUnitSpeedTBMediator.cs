/*
 * Shows the speed of a unit level as plain text, after base.SetUnitData has run.
 */
using Pirates.Records;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUnitSpeedTBMediator : CreateTroopsTBBaseMediator
    {
        public InfoUnitSpeedTBMediator() {}

        public override void SetUnitData(UnitRecord record, int unitLevel)
        {
            base.SetUnitData(record,unitLevel);
            var info = record.GetLevelInfo(unitLevel);
            _view.SetParameterText(info.speed.ToString());
        }
    }
}
