/*
 * Window data that carries the GarrisonComponent a garrison window works on. The reference is set
 * once at construction and read through Garrison.
 */
using Pirates.Managers;
using Locations.Logics;

namespace Pirates.UI.WindowsData
{
    public class GarrisonWindowData : WindowData
    {
        private GarrisonComponent _garrison;

        public GarrisonWindowData(GarrisonComponent garrison)
        {
            _garrison = garrison;
        }

        public GarrisonComponent Garrison
        {
            get
            {
                return _garrison;
            }
        }
    }
}
