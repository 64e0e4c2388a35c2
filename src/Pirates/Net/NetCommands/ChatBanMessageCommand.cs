/*
 * Forwards a chat ban notice to the injected ChatManager's ParseBan.
 */
using Analytics;
using Net.Summary;
using Pirates.Managers;
using Injection;
using Net;

namespace Pirates.Net.NetCommands
{
	public class ChatBanMessageCommand : INetCommand, INetCommand<ChatBanMessageSummary>
	{
		[Inject]
		private ChatManager _chatManager;

		public void Execute (ChatBanMessageSummary data)
		{
			_chatManager.ParseBan(data);
		}
	}
}
