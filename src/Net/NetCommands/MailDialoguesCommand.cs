/*
 * Passes the dialogue list to PostManager.UpdateDialogs, skipping it when the payload or its items
 * array is null.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailDialoguesCommand : INetCommand<Dialogues>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(Dialogues data)
		{
			if(data==null || data.items==null)
				return;
			
			_postManager.UpdateDialogs(data);
		}
	}
}
