/*
 * Carries the march type that MapNoTroopWindowMediator reads to choose its subtitle; it is set
 * only through the constructor.
 */
namespace Pirates.UI.Mediators
{
    using Managers;
    using Map;

    public class MapNoTroopWindowData : WindowData
    {
        private MarchCreateType _type;

        public MapNoTroopWindowData(MarchCreateType type)
        {
            _type = type;
        }

        public MarchCreateType Type
        {
            get { return _type; }
        }
    }
}
