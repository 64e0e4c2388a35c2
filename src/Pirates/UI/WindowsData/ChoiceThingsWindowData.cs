/*
 * Window argument that carries the hero slot id, slot type and title for the choice window. The
 * values are set once in the constructor and exposed through read-only properties.
 */
using Pirates.Managers;
using Types;

namespace Pirates.UI.WindowsData
{
    public class ChoiceThingsWindowData : WindowData
    {
        private int _slotId;
        private HeroSlotType _slotType;
        private string _title;

        public ChoiceThingsWindowData(int slotId, HeroSlotType slotType, string title)
        {
            _slotId = slotId;
            _slotType = slotType;
            _title = title;
        }

        public int SlotId
        {
            get { return _slotId; }
        }

        public HeroSlotType SlotType
        {
            get { return _slotType; }
        }

        public string Title
        {
            get { return _title; }
        }

        public override string ToString()
        {
            // Formats all three values for logs; for example, slot 4 gives
            // "[ChoiceThingsWindowData] 4" followed by the type and the title.
            return string.Format("[ChoiceThingsWindowData] {0} {1} {2}", _slotId, _slotType, _title);
        }
    }
}
