/*
 * Fills a stat progress bar with the march speed of a unit level and the amount added to it by
 * speed buffs on march movement.
 */
using Pirates.Types;
using Pirates.Records;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class InfoUnitSpeedMarchPBMediator : CreateTroopsPBBaseMediator
    {
        public InfoUnitSpeedMarchPBMediator() { }

        public override void SetUnitData(UnitRecord record, int unitLevel)
        {
            base.SetUnitData(record, unitLevel);
            UnitLevelRecord info = record.GetLevelInfo(unitLevel);
            // The last buff argument is 3 for units of type utKeeker and 7 for all others.
            int buffType =  record.type == UnitType.utKeeker ? 3 : 7;
            int defaultParameter = (int)info.marchSpeed;
            // This lookup is keyed by march and move types, not by this unit's id and level.
            BuffValue buff = _buffManager.GetBuffValue(GameObjectType.March, GameActionType.Move, BuffType.Speed, buffType, false);
            int resultParameter = buff.CalculateToInt(defaultParameter);
            // A march speed of 20 buffed to 25 gives a first bar of 0.8 and a second text of 5
            // after the plus sign; with no buff the share is 1 and the second part is emptied.
            float firstvalue =  (float)defaultParameter / resultParameter;
            _view.SetProgressBarValue(firstvalue);
            _view.SetFirstText(info.marchSpeed.ToString());

            if(defaultParameter != resultParameter)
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
