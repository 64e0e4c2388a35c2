/*
 * Overrides the window-opening step to open SELECT_FOR_CREATE_TROOPS, passing no window data.
 */
using Pirates.Managers;

namespace Map
{
    public class ActionCreateTroopsToMarch : ActionOpenWindowOnSelfLocation
    {
        protected override void OpenWindow()
        {
            WindowsManager.Open(true, WindowId.SELECT_FOR_CREATE_TROOPS, null);
        }
    }
}
