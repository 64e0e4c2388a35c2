/*
 * Carries one frame's TouchInfo array from TouchProcessor to listeners and offers lookups by
 * phase.
 */
using System.Linq;

namespace InputSystem
{
    public class TouchProcessorEvent
    {
        public TouchInfo[] TouchesInfo;

        public TouchProcessorEvent(TouchInfo[] touchesInfo)
        {
            TouchesInfo = touchesInfo;
        }

        /// <summary>
        /// Returns the first entry with that phase, or null when none matches.
        /// </summary>
        public TouchInfo GeTouch(Phase phase)
        {
            return TouchesInfo.FirstOrDefault(x => x.Phase == phase);
        }

        public TouchInfo[] GeTouches(Phase phase)
        {
            return TouchesInfo.Where(x => x.Phase == phase).ToArray();
        }
    }
}
