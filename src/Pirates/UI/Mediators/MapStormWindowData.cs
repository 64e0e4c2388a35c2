/*
 * Defines two pieces of window data. MapStormWindowData carries a server id and a map cell for the
 * storm windows. MapStormSelectTimeData lets an opener subscribe to the outcome of a time choice,
 * which is reported through Complete or Cancel.
 */
using System.Collections.Generic;
using Map;
using Pirates.Managers;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Read by MapStormConditionWindowMediator for its Coords.
    /// </summary>
    public class MapStormWindowData : WindowData
    {
        private readonly int _serverId;

        private readonly Point _coords;

        public MapStormWindowData(int serverId, Point coords)
        {
            _serverId = serverId;
            _coords = coords;
        }

        public int ServerId
        {
            get { return _serverId; }
        }

        public Point Coords
        {
            get { return _coords; }
        }
    }
    
    /// <summary>
    /// The events keep their handlers in OneListener objects. Complete passes the chosen index to
    /// COMPLETED handlers, and Cancel calls CANCELED handlers with no value.
    /// </summary>
    public class MapStormSelectTimeData : WindowData
    {
        private readonly OneListener<int> _completedListener = new OneListener<int>();
        private readonly OneListener _canceledListener = new OneListener();

        public event System.Action<int> COMPLETED
        {
            add { _completedListener.Add(value); }
            remove {  _completedListener.Remove(value); }
        }
        
        public event System.Action CANCELED
        {
            add { _canceledListener.Add(value); }
            remove {  _canceledListener.Remove(value); }
        }
        
        public void Complete(int selectedIndex)
        {
            _completedListener.Invoke(selectedIndex);
        }

        public void Cancel()
        {
            _canceledListener.Invoke();
        }
    }
}
