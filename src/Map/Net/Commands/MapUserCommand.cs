/*
 * Places one player base on the grid that the grid manager currently has as Current.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapUserCommand : INetCommand<MapUser>
    {
        [Inject]
        private MapGridManager _gridManager;

        public void Execute(MapUser data)
        {
            _gridManager.Current.Map(data);
        }
    }
}
