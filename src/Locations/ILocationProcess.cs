using Locations.Components;

namespace Locations
{
    /// <summary>
    /// A logic whose objects run processes that the progress panel lists and acts on.
    /// </summary>
    public interface ILocationProcess
    {
        event ProcessDelegate ProcessStart;
        void FinishProcess(int objectId);
        void SpeedUp(int objectId, IRemainingTime iremainingTime);
        void ShowProcessWindow(int objectId);
        void ClanHelp(int objectId);
    }
}
