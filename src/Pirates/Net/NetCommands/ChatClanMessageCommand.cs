/*
 * Forwards a single clan chat message to the injected ChatManager's ParseClanMessage.
 */
using Injection;
using Net.Summary;
using Pirates.Managers;
using Net;

namespace Pirates.Net.NetCommands
{
	public class ChatClanMessageCommand : INetCommand, INetCommand<ChatMessageSummary>
	{
		[Inject]
		private ChatManager _chatManager;

		public void Execute (ChatMessageSummary data)
		{
			_chatManager.ParseClanMessage(data);
		}
	}
}
