/*
 * Window data type that identifies the clan chat window. It adds no fields.
 */
namespace Pirates.UI.Windows
{
    public class ClanChatWindowData : Managers.WindowData
    {
    }
}
