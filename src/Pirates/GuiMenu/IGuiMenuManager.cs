/*
 * Shows, hides or reloads a menu and reports whether it is shown.
 */
namespace Pirates.GuiMenu
{
    public interface IGuiMenuManager
    {
        void Show();
        void Hide();
        void Reload();

        bool IsShow { get; }
    }
}
