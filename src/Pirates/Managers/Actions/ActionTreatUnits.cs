/*
 * Starts treating wounded units at the player's own location. It sends the treat request, removes
 * the pack from the wounded-unit manager and starts the treatment logic with the instant flag.
 */
using Common.Data;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;

namespace Pirates.Managers.Actions
{
    public class ActionTreatUnits : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private ItemLevelCount[] _unitsPack;
        private bool _instant;

        /// <summary>
        /// The same array object is later shared by the server request, the wounded manager and the
        /// treatment logic.
        /// </summary>
        public ActionTreatUnits(ItemLevelCount[] unitsPack, bool instant)
        {
            _unitsPack = unitsPack;
            _instant = instant;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            if (current.IsSelf)
            {
                _serverRequest.unitsTreat(_unitsPack, _instant);
                LocationUnitTreatmentLogic unitsTreatLogic = current.Logics.Get<LocationUnitTreatmentLogic>();

                var woundedUnitsManager = current.Managers.Get<LocationWoundedUnitManager>();

                // The pack leaves the wounded list before StartTreat receives it.
                woundedUnitsManager.RemoveWoundedUnits(_unitsPack);

                unitsTreatLogic.StartTreat(_unitsPack, _instant);
            }
            // Returns true on every path, so the action completes as soon as treatment has started.
            return true;
        }
    }
}
