/*
 * Handles unit-availability messages by reading LocationModel.Current and testing its Initialized
 * flag; Current is dereferenced unchecked, so it must be set.
 */
using Injection;
using Locations;
using Net.Summary;

namespace Net.NetCommands
{
    public class UnitsAvailableCommand : INetCommand, INetCommand<UnitsAvailableSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(UnitsAvailableSummary data)
        {
            Location cLocation = _locationModel.Current;
            if (cLocation.Initialized) 
            {
            }
        }
    }
}
