/*
 * Fills a stat progress bar with the capacity of a unit level and the amount added to it by
 * capacity buffs for that unit id and level.
 */
using Pirates.Types;
using Pirates.Records;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUnitCapacityPBMediator : CreateTroopsPBBaseMediator
    {
        public InfoUnitCapacityPBMediator() { }

        public override void SetUnitData(UnitRecord record, int unitLevel)
        {
            base.SetUnitData(record, unitLevel);
            UnitLevelRecord info = record.GetLevelInfo(unitLevel);
            // The int cast feeds the buff calculation, while the first label prints info.capacity
            // itself.
            int defaultParameter = (int)info.capacity;
            BuffValue buff = _buffManager.GetBuffValue(GameObjectType.Unit, record.id,unitLevel ,BuffType.Capacity, false);
            int resultParameter = buff.CalculateToInt(defaultParameter);
            // The first bar shows the base share of the buffed value: a base of 100 buffed to 125
            // gives 0.8, and with no buff the share is 1.
            float firstvalue = (float)defaultParameter / resultParameter;
            _view.SetProgressBarValue(firstvalue);
            _view.SetFirstText(info.capacity.ToString());

            // With a buff, the second bar fills and its text shows 125 - 100 = 25 after a plus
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
