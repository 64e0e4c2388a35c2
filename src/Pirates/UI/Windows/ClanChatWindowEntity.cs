/*
 * Entity type for the clan chat window. It has no members.
 */
namespace Pirates.UI.Windows
{
    public class ClanChatWindowEntity
    {
    }
}
