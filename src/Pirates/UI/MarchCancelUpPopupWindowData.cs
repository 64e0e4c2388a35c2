/*
 * Carries the id of the march whose cancel popup is being opened, for the mediator to read.
 */
using Pirates.Managers;

namespace Pirates.UI
{
    public sealed class MarchCancelUpPopupWindowData : WindowData
    {
        public readonly int MarchId;
        public MarchCancelUpPopupWindowData(int marchId)
        {
            MarchId = marchId;
        }
    }
}
