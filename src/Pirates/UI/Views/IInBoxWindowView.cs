/*
 * Contract for an inbox window that creates item views for system messages and for regular
 * messages.
 */
namespace Pirates.UI.Views
{
	public interface IInBoxWindowView
	{
        ISystemMessageView CreateSystemMessage(SystemMessage message);
        IInBoxItemView CreateMessage(Message message);
	}
}
