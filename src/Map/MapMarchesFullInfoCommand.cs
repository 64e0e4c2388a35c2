using Injection;
using Net;
using Map;

namespace Map
{
    public class MapMarchesFullInfoCommand : INetCommand<MapMarchesFullInfo>
    {
        [Inject]
        private MapMarchManager _mapMarchManager;

        public void Execute(MapMarchesFullInfo data)
        {
            foreach (var march in data.marches)
            {
                // Unlike MapMarchCommand, there is no null check, so an unknown serverId throws
                // here.
                _mapMarchManager.Get(march.serverId).Set(march);
            }
        }
    }
}
