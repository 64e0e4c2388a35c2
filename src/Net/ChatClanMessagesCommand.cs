/*
 * Forwards a batch of clan chat messages to the injected ChatManager's ParseClanMessages.
 */
using Analytics;
using Net.Summary;
using Pirates.Managers;
using Injection;
using Net;

namespace Net
{
	public class ChatClanMessagesCommand : INetCommand, INetCommand<ChatMessagesSummary>
	{
		[Inject]
		private ChatManager _chatManager;

		public void Execute (ChatMessagesSummary data)
		{
			_chatManager.ParseClanMessages(data);
		}
	}
}
