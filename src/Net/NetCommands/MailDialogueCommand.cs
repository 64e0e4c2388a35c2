/*
 * Adds a single incoming dialogue to PostManager and ignores a null payload.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailDialogueCommand : INetCommand<Dialogue>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(Dialogue data)
		{
			if(data==null)
				return;
			
			_postManager.AddDialog(data);
		}
	}
}
