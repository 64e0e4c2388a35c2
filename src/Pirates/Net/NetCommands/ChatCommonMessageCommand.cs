/*
 * Forwards a single common chat message to ChatManager.ParseCommonMessage, using the same summary
 * type as the single clan message handler.
 */
using Analytics;
using Net.Summary;
using Pirates.Managers;
using Net;
using MVC.Initializations;
using Injection;

namespace Pirates.Net.NetCommands
{
	public class ChatCommonMessageCommand : INetCommand, INetCommand<ChatMessageSummary>
	{
		[Inject]
		private ChatManager _chatManager;

		public void Execute (ChatMessageSummary data)
		{
			_chatManager.ParseCommonMessage(data);
		}
	}
}
