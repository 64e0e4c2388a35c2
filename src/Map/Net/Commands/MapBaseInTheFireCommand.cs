/*
 * Marks the base at the message's coordinates as on fire through BaseInFireManager.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapBaseInTheFireCommand : INetCommand<MapBaseInTheFire>
    {
        [Inject]
        private BaseInFireManager _mapManager;

        public void Execute(MapBaseInTheFire data)
        {
            _mapManager.SetBaseInFire(data.coords);
        }
    }
}
