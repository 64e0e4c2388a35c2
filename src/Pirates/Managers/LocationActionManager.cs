/*
 * Reads and appends the location's action summaries by passing each call straight to
 * Location.LocationInfo, with no state of its own.
 */
using Common.Utilities;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Net.Summary;
using Pirates.Types;

namespace Pirates.Managers
{
    public class LocationActionManager : LocationManager
    {
        protected override void Initialize()
        {
            base.Initialize();
            Logger.Log("[LocationActionManager] [Initialize]");
        }

        public ActionSummary[] GetActions(GameObjectType objectType, GameActionType actionType)
        {
            return Location.LocationInfo.GetActions(objectType, actionType);
        }

        /// <summary>
        /// Looks up by action id, unlike the overload above, which filters by object and action
        /// type.
        /// </summary>
        public ActionSummary[] GetActions(int actionID)
        {
            return Location.LocationInfo.GetActionsByID(actionID);
        }

        public void AddAction(ActionSummary actionSummary)
        {
            Location.LocationInfo.AddAction(actionSummary);
        }
    }
}
