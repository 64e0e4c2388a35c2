/*
 * Carries the chosen HeroSlotType and a slot id, -1 unless one is given, to the craft window.
 * ToString prints both values, so a default instance ends in " -1".
 */
using Pirates.Managers;
using Types;

namespace Pirates.UI.WindowsData
{
    public class SelectCraftWindowData : WindowData
    {
        private HeroSlotType _type;
        private int _slotId;

        public SelectCraftWindowData(HeroSlotType type, int slotId = -1)
        {
            _type = type;
            _slotId = slotId;
        }

        public HeroSlotType Type
        {
            get { return _type; }
        }

        public int SlotId
        {
            get
            {
                return _slotId;
            }
        }
        
        public override string ToString()
        {
            return string.Format("[SelectCraftWindowData] {0} {1}",
                _type, _slotId);
        }
    }
}
