using Map;
using Pirates.Managers;
using UnityEngine;


namespace Pirates.UI
{
    /// <summary>
    /// Parameters for the base info window: the map cell and the server it was opened from.
    /// </summary>
    public class MapPlayerBaseWindowData : WindowData
    {
        private readonly Point _coords;
        private readonly int _serverId;
        
        public MapPlayerBaseWindowData(Point coords, int serverId)
        {
            _coords = coords;
            _serverId = serverId;
        }

        /// <summary>
        /// Выделеленный сектор на карте
        /// </summary>
        public Point Coords
        {
            get { return _coords; }
        }

        /// <summary>
        /// Id_сервера с которого открыто данное окно
        /// </summary>
        public int ServerId
        {
            get { return _serverId; }
        }
    }
}
