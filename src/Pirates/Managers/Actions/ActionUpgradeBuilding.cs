/*
 * Upgrades one or more buildings at the player's own location. The constructors turn a single id,
 * an id array or building objects into one id array. Do sends a single batched upgrade request,
 * then adds each id to the upgrade logic with the instant flag. It returns true even when the
 * location is not the player's own.
 */
using Common.Data;
using Locations;
using Locations.Logics;
using Records.Initialization;

namespace Pirates.Managers.Actions
{
    public class ActionUpgradeBuilding : ActionBase
    {
        [Injection.Inject]
        private LocationModel _locationModel;
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;
        [Injection.Inject]
        private INotificationManager _notificationManager;
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private TimeForActionsRecordMap _timeForActions;

        LocationUpgradeLogic _locationUpgradeLogic;

        private int[] _objectId;
        private bool _instant;
        private int _instantPrice;

        public ActionUpgradeBuilding(int objectId, bool instant, int instantPrice = 0)
        {
            _objectId = new int[] { objectId };
            _instant = instant;
            _instantPrice = instantPrice;
        }

        public ActionUpgradeBuilding(int[] objectId, bool instant, int instantPrice = 0)
        {
            _objectId = objectId;
            _instant = instant;
            _instantPrice = instantPrice;
        }

        /// <summary>
        /// Buildings with ObjectIds 7 and 9 become [7, 9]; an empty array gives no ids, and a null
        /// array throws on Length.
        /// </summary>
        public ActionUpgradeBuilding(LocationBuilding[] buildings, bool instant, int instantPrice = 0)
        {
            _objectId = new int[buildings.Length];
            for (int i = 0; i < buildings.Length; i++)
            {
                _objectId[i] = buildings[i].ObjectId;
            }

            _instant = instant;
            _instantPrice = instantPrice;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            if (current.IsSelf)
            {
                // The upgrade logic is fetched from the current location on each run.
                _locationUpgradeLogic = current.Get<LocationUpgradeLogic>();
                // One request covers every id, while the local logic is updated per id in the loop
                // below.
                _serverRequest.buildingsUpgrade(_objectId, _instant);

                foreach (var objectId in _objectId)
                {
                    _locationUpgradeLogic.Add(objectId, _instant);
                }

            }

            return true;
        }
    }

}
