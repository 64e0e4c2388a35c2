/*
 * Validation step for unit production. When valid, it adds an ActionProduceUnits with the data's
 * units and instant flag. When invalid, it opens the create-unit window with those units unless
 * that window is already current. Data is cast to ActionProduceUnitData, so any other type throws
 * InvalidCastException.
 */
using Common.Data;
using Locations;
using Locations.Logics.Train;
using Types;
using Pirates.UI.WindowsData;
using Pirates.Records;

namespace Pirates.Managers.Actions
{
    public class ActionValidateProduceUnits : ActionValidate
    {
        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private ItemManager _itemManager;

        [Injection.Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Injection.Inject]
        private IWindowsManager _windowsManager;


        public ActionValidateProduceUnits()
        {
        }

        protected override void Valid()
        {
            ActionProduceUnitData data = (ActionProduceUnitData)Data;
            _actionManager
               .AddAction(new ActionProduceUnits(data.Units, data.Instant));
        }

        protected override bool InvalidProcessed()
        {
            ActionProduceUnitData data = (ActionProduceUnitData)Data;
            // Checking the current window stops the create-unit window from being opened over
            // itself.
            if (_windowsManager.CurrentWindow != WindowId.CREATE_UNIT)
                _windowsManager.Open(WindowId.CREATE_UNIT, new CreateTroopsWindowData(data.Units), null, true);
            return false;
        }
    }
}
