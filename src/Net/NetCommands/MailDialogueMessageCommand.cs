/*
 * Adds one message to its dialogue in PostManager, after setting PostManager's current talker from
 * the same payload. A null payload is ignored.
 */
using Pirates;
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailDialogueMessageCommand : INetCommand<DialogueMesasageSummary>
	{
		[Injection.Inject]
		private PostManager _postManager;

		[Injection.Inject]
		private PlayerProfile _playerProfile;

		public void Execute(DialogueMesasageSummary data)
		{
			if(data==null)
				return;
			
			_postManager.CurrentDialogTalker = data.talker;
			// The talker is set before the add, and the dialogue id is taken from the message
			// itself.
			_postManager.AddDialogMessage(data.message.dialogueId, data.message, true);
		}
	}
}
