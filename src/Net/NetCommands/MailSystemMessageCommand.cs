/*
 * Adds a single system message to PostManager; a null payload is dropped before the call.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailSystemMessageCommand : INetCommand<SystemMessage>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(SystemMessage data)
		{
			if(data==null)
				return;
			
			_postManager.AddSystemMessage(data);
		}
	}
}
