/*
 * Window data carrying only the id of the march whose garrison details are shown.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class MarchGarrisonsDetailsWindowData : WindowData
    {
        public readonly int MarchId;
        
        public MarchGarrisonsDetailsWindowData(int marchId)
        {
            MarchId = marchId;
        }
    }
}
