/*
 * Window data that carries the id of the hero set to display, fixed when it is built.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class InfoComplectWindowData : WindowData
    {
        public readonly int SetId;

        public InfoComplectWindowData(int setId)
        {
            SetId = setId;
        }
    }
}
