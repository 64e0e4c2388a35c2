/*
 * Validates a change of building type. On success, and only when the current location is the
 * player's own, it queues ActionChangeBuildingType from ActionChangeBuildingTypeData. It then
 * opens the upgrade info window unless that window is already current. On failure it opens the
 * change-type popup for the building and target id. It returns false, so the base completes the
 * valid group with false. Cancelling reopens the upgrade info window the same way.
 */
using Pirates.UI.WindowsData;
using Locations;

namespace Pirates.Managers.Actions
{
    public class ActionValidateChangeBuildingType : ActionValidate
    {
        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private PlayerProfile _playerProfile;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private ActionChangeBuildingTypeData _actionData;

        public ActionValidateChangeBuildingType()
        {
        }

        protected override void Valid()
        {
            var l = _locationModel.Current;

            if (l.IsSelf)
            {
                // The as cast yields null for any other data type, and then nothing is queued or
                // opened.
                _actionData = Data as ActionChangeBuildingTypeData;

                if (_actionData != null)
                {

                    _actionManager.AddAction(new ActionBase[]{
                new ActionChangeBuildingType(_actionData.Building, _actionData.ToBuildingId, _actionData.Instant)
            });

                    if (_windowsManager.CurrentWindow != WindowId.INFO_UPGRADE)
                    {
                        _windowsManager.Open(WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(_actionData.Building, false));
                    }
                }
            }
        }

        protected override bool InvalidProcessed()
        {
            // Compares against CurrentPopup, not CurrentWindow, so an already open change-type
            // popup is not opened again.
            if (_windowsManager.CurrentPopup != WindowId.CHANGE_TYPE)
            {
				var data = Data as ActionChangeBuildingTypeData;
				_windowsManager.Open(WindowId.CHANGE_TYPE, new ChangeBuildingTypeData(data.Building, data.ToBuildingId));
            }
            return false;
        }

        protected override void CancelCompleteHandler()
        {
            // A direct cast, so Data of another type throws InvalidCastException here.
            _actionData = (ActionChangeBuildingTypeData)Data;
            if (_windowsManager.CurrentWindow != WindowId.INFO_UPGRADE)
            {
                _windowsManager.Open(WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(_actionData.Building, false));
            }
		}
    }
}
