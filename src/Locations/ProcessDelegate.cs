using Locations.Components;
using Pirates.Types;

namespace Locations
{
    /// <summary>
    /// Raised by a location process when one of its objects starts a process.
    /// </summary>
    public delegate void ProcessDelegate(int objectID, ProcessType processType, IRemainingTime iremainingTime, ILocationProcess process);
}
