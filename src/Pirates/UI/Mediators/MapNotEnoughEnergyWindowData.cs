/*
 * Read-only data for a not-enough-energy window: the MapNpc involved and a count, both fixed by
 * the constructor.
 */
namespace Pirates.UI.Mediators
{
    using Managers;
    using Map;

    public class MapNotEnoughEnergyWindowData : WindowData
    {
        private readonly MapNpc _data;
        private readonly int _count;

        public MapNotEnoughEnergyWindowData(MapNpc data, int count)
        {
            _data = data;
            _count = count;
        }

        public MapNpc Data
        {
            get { return _data; }
        }

        public int Count
        {
            get { return _count; }
        }
    }
}
