/*
 * Hands the system message list to PostManager.UpdateSystemMessages after checking only that the
 * payload itself is non-null.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailSystemMessagesCommand : INetCommand<SystemMessages>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(SystemMessages data)
		{
			if(data==null)
				return;
			
			_postManager.UpdateSystemMessages(data);
		}

	}
}
