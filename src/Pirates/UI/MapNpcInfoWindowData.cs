/*
 * Immutable window payload carrying a map cell's coordinates and a server id, shaped the same as
 * the about-window data but a separate type.
 */
using Pirates.Managers;

namespace Pirates.UI
{
    public class MapNpcInfoWindowData : WindowData
    {
        private readonly Point _coords;
        private readonly int _serverId;

        public MapNpcInfoWindowData(Point coords, int serverId)
        {
            _coords = coords;
            _serverId = serverId;
        }

        public Point Coords
        {
            get { return _coords; }
        }

        public int ServerId
        {
            get { return _serverId; }
        }
    }
}
