/*
 * Places one deposit on the grid that the grid manager currently has as Current.
 */
using Injection;
using Net;

namespace Map.Net.Commands
{
    public class MapDepositCommand : INetCommand<MapDeposit>
    {
        [Inject]
        private MapGridManager _gridManager;

        public void Execute(MapDeposit data)
        {
            _gridManager.Current.Map(data);
        }
    }
}
