/*
 * UI layer identifiers, ROOT through NOTIFICATION with values 0 to 5.
 */
namespace MVC.Unity
{
    public enum UILayer
    {
        ROOT,
        HUD,
        GUI_MENU,
        WINDOWS,
        POPUP,
        NOTIFICATION,
    }
}
