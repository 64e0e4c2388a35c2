/*
 * Immutable window payload holding an NPC's map cell coordinates and a server id; the about-window
 * mediator uses both to find the NPC or reopen the cell window.
 */
using Pirates.Managers;

namespace Pirates.UI
{
    public class MapNpcAboutWindowData : WindowData
    {
        private readonly Point _coords;
        private readonly int _serverId;

        public MapNpcAboutWindowData(Point coords, int serverId)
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
