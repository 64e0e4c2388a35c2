/*
 * Window data carrying the clan id and the editable description, type and region key.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanEditWindowData:WindowData
    {
        public int ClanId;
        public string Description;
        public int ClanType;
        public string RegionKey;
    }
}
