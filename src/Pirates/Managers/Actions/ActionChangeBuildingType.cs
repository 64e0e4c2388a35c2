/*
 * Starts turning a building into another building id. It registers the change with the location's
 * change-type logic and sends the same change to the server. The logic comes from the building's
 * own location in the constructor, so currentBuilding is dereferenced there before Do's null
 * check.
 */
using Injection;
using Locations;
using Locations.Managers;
using Net;
using Pirates.Records;
using Pirates.UI.WindowsData;
using Records;
using Records.Initialization;
using Types;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionChangeBuildingType: ActionBase
    {
        [Inject]
        private ServerRequestManager _serverRequest;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private ItemManager _itemManager;

        [Inject] 
        private IWindowsManager _windowsManager;

        private LocationChangeBuildingTypeLogic _changeTypeLogic;
        private bool _instant;
        private int _toBuildingId;
        private LocationBuilding _currentBuilding;
        private int _instantUpgardePrice;

        public ActionChangeBuildingType(LocationBuilding currentBuilding, int toBuildingId, bool instant, int instantUpgardePrice = 0)
        {
            _currentBuilding = currentBuilding;
            _toBuildingId = toBuildingId;
            _instant = instant;
            _instantUpgardePrice = instantUpgardePrice;
            _changeTypeLogic = currentBuilding.Location.Logics.Get<LocationChangeBuildingTypeLogic>();

        }

        public override bool Do()
        {
            if (_currentBuilding != null)
            {
                var storage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
                if (!_instant)
                {
                    // NaN goes in the float argument, and the instant flag is passed through
                    // unchanged to both the logic and the server.
                    _changeTypeLogic.Add(_currentBuilding.ObjectId, _toBuildingId, float.NaN, _instant);

	                _serverRequest.buildingChangeType(_currentBuilding.ObjectId, _toBuildingId, _instant);
	                return true;
                }
				// The instant branch runs the same two calls with the same arguments as the
				// non-instant one; only the return point differs.
				_changeTypeLogic.Add(_currentBuilding.ObjectId, _toBuildingId, float.NaN, _instant);

	            _serverRequest.buildingChangeType(_currentBuilding.ObjectId, _toBuildingId, _instant);

            }
            else
            {
                // False only when no current building was given.
                return false;
            }

            return true;
        }
    }
}
