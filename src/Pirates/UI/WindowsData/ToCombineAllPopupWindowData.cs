/*
 * Data object for a combine-all popup, holding a window id, nested window data, an item id, a
 * level and two counts, all settable.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class ToCombineAllPopupWindowData : WindowData
    {
        public WindowId WindowId { get; set; }
        public WindowData WindowData { get; set; }

        public int Id { get; set; }
        public int Level { get; set; }
        public int Count { get; set; }
        public int ComplectsCount { get; set; }
    }
}
