/*
 * Row data for a ban notice in the chat list, holding preformatted time, name and message text.
 */
namespace Pirates.UI.Windows
{
    public class ClanChatBanEntity : ClanChatItemEntityBase
    {
        public string Time;
        public string Name;
        public string Message;
    }
}
