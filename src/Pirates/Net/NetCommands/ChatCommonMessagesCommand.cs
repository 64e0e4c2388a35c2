/*
 * Forwards a batch of common chat messages to the injected ChatManager's ParseCommonMessages.
 */
using Net.Summary;
using Injection;
using Pirates.Managers;
using Net;

namespace Pirates.Net.NetCommands
{
	public class ChatCommonMessagesCommand : INetCommand, INetCommand<ChatMessagesSummary>
	{
		[Inject]
		private ChatManager _chatManager;

		public void Execute (ChatMessagesSummary data)
		{
			_chatManager.ParseCommonMessages(data);
		}
	}
}
