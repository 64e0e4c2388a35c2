/*
 * Opening data for the player info window: the user to show and the tab to select. Tab can change
 * after creation, while UserId cannot.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class PlayerInfoWindowData : WindowData
    {
        public readonly int UserId;
        public PlayerInfoTab Tab;

        public PlayerInfoWindowData(int userId, PlayerInfoTab tab)
        {
            UserId = userId;
            Tab = tab;
        }
    }
}
