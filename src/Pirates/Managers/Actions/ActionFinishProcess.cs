/*
 * Finishes a running process on an object in the player's own location. The pair of object type
 * and action type picks the location logic that completes it. On any other location, or for a pair
 * not listed, nothing happens, and Do returns true in every case.
 */
using Injection;
using Pirates.Types;
using Locations.Logics;

namespace Pirates.Managers.Actions
{
    public class ActionFinishProcess : ActionBase
    {
        [Inject]
        private Locations.LocationModel _locationModel;

        [Inject]
        private global::Net.ServerRequest _serverRequest;
        
        private int _objectId;
        private GameObjectType _objectType;
        private GameActionType _actionType;

        public ActionFinishProcess(GameObjectType objectType, GameActionType actionType, int objectId)
        {
            _objectId = objectId;
            _objectType = objectType;
            _actionType = actionType;
        }

        public override bool Do()
        {
            Locations.Location location = _locationModel.Current;

            // Processes are finished only on the player's own location.
            if (location.IsSelf)
            {
                // Building upgrade (level change) is finished by LocationUpgradeLogic.
                if (_objectType == GameObjectType.Building && _actionType == GameActionType.ChangeLevel)
                {
                    LocationUpgradeLogic upgradeLogic = location.Logics.Get<LocationUpgradeLogic>();
                    upgradeLogic.FinishProcess(_objectId);
                }

                // Building type change is finished by LocationChangeBuildingTypeLogic.
                if (_objectType == GameObjectType.Building && _actionType == GameActionType.ChangeType)
                {
                    Locations.Managers.LocationChangeBuildingTypeLogic upgradeLogic = location.Logics.Get<Locations.Managers.LocationChangeBuildingTypeLogic>();
                    upgradeLogic.FinishProcess(_objectId);
                }

                if (_objectType == GameObjectType.Card && _actionType == GameActionType.ChangeLevel)
                {
                    // Card and hero-item logics are fetched straight from the current location
                    // rather than through its Logics collection.
                    ResearchCardLogic researchCardLogic = _locationModel.Current.Get<ResearchCardLogic>();
                    researchCardLogic.FinishProcess(_objectId);
                }

                if (_objectType == GameObjectType.HeroItem && _actionType == GameActionType.Produce)
                {
                    CraftLogic craftLogic = _locationModel.Current.Get<CraftLogic>();
                    craftLogic.FinishProcess(_objectId);
                }
            }

            return true;
        }
    }
}
