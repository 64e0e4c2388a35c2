/*
 * Fills a stat progress bar with the hitpoints of a unit level and the amount added to them by HP
 * buffs for that unit id and level.
 */
using Pirates.Types;
using Pirates.Records;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUnitHelthPBMediator : CreateTroopsPBBaseMediator
    {
        public InfoUnitHelthPBMediator() { }

        public override void SetUnitData(UnitRecord record, int unitLevel)
        {
            base.SetUnitData(record, unitLevel);
            UnitLevelRecord info = record.GetLevelInfo(unitLevel);
            int defaultParameter = info.hitpoints;
            BuffValue buff = _buffManager.GetBuffValue(GameObjectType.Unit, record.id, unitLevel,BuffType.HpBuff, false);
            int resultParameter = buff.CalculateToInt(defaultParameter);
            // The first bar shows the base share of the buffed value: 300 hitpoints buffed to 360
            // give about 0.83, and with no buff the share is 1.
            float firstvalue =  (float)defaultParameter / resultParameter;
            _view.SetProgressBarValue(firstvalue);
            _view.SetFirstText(info.hitpoints.ToString());

            // With a buff, the second bar fills and its text shows 360 - 300 = 60 after a plus
            // sign; without one, the separator and the second text are emptied.
            if (defaultParameter != resultParameter)
            {
                int addParameter = resultParameter - defaultParameter;
                _view.SetSeparatorChar("+");
                _view.SetSecondProgressBarValue(1f);
                _view.SetSecondText(addParameter.ToString());
            }
            else
            {
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondProgressBarValue(0f);
                _view.SetSecondText(string.Empty);
            }
        }
    }
}
