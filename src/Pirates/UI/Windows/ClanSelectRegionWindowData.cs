/*
 * Region picker input that holds the starting region key and a callback receiving the chosen key.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanSelectRegionWindowData : WindowData
    {
        public string RegionKey;
        public SelectRegionCallback SelectListener;
    }
}
