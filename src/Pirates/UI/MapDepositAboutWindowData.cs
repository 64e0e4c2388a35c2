/*
 * Carries the map point and server id for the deposit info window. Both are fixed in the
 * constructor and exposed read-only, so they cannot change after the data is built.
 */
#region

using Pirates.Managers;

#endregion

namespace Pirates.UI
{
    public class MapDepositAboutWindowData : WindowData
    {
        #region Constructors

        public MapDepositAboutWindowData(Point coords, int serverId)
        {
            _coords = coords;
            _serverId = serverId;
        }

        #endregion

        #region Variables

        private readonly Point _coords;
        private readonly int _serverId;

        #endregion

        #region Properties

        public Point Coords
        {
            get { return _coords; }
        }

        public int ServerId
        {
            get { return _serverId; }
        }

        #endregion
    }
}
