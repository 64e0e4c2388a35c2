/*
 * Holds the map point of the deposit whose march the cancel window tracks. The mediator uses it to
 * find the deposit and to subscribe to changes at that point.
 */
#region

using Pirates.Managers;

#endregion

namespace Pirates.UI.Mediators
{
    public class MapDepositMarchCancelWindowData : WindowData
    {
        #region Constructors

        public MapDepositMarchCancelWindowData(Point coords)
        {
            _coords = coords;
        }

        #endregion

        #region Variables

        private readonly Point _coords;

        #endregion

        #region Properties

        public Point Coords
        {
            get { return _coords; }
        }

        #endregion
    }
}
