/*
 * Reports whether the current location's army camp logic has a positive owned size, reading it
 * through an injected static location model.
 */
using Injection;
using Locations;
using Locations.Logics;

namespace Pirates.Utilities
{
    public class UnitUtilites
    {
        [Inject]
        private static LocationModel _locationModel;

        public static bool HaveUnits
        {
            get
            {
                ArmyCampLogic inst = _locationModel.Current.Logics.Get<ArmyCampLogic>();
                return inst.TotalOwnedSize > 0;
            }
        }
    }
}
