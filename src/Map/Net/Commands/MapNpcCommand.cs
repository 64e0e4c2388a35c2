/*
 * Places one NPC on the grid that the grid manager currently has as Current.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapNpcCommand : INetCommand<MapNpc>
    {
        [Inject]
        private MapGridManager _gridManager;

        public void Execute(MapNpc data)
        {
            _gridManager.Current.Map(data);
        }
    }
}
