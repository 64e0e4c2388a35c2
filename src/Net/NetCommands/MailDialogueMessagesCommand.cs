/*
 * Passes a whole dialogue message list to PostManager.UpdateDialogMessages in one call and returns
 * early when the payload is null.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;
using UI.Windows;

namespace Net.NetCommands
{
	public class MailDialogueMessagesCommand : INetCommand<DialogueMessages>
	{
		[Injection.Inject]
		private PostManager _postManager;

        [Injection.Inject]
        protected IWindowsManager _windowsManager;

		public void Execute(DialogueMessages data)
		{
			if(data==null)
				return;
			
			_postManager.UpdateDialogMessages(data);
		}
	}
}
