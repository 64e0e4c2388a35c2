/*
 * Copies the count from an UnreadCount payload into PostManager.UnreadSystemMessages; a null
 * payload leaves the stored counter as it was.
 */
using Pirates;
using Pirates.Managers;
using Locations;
using Pirates.UI.WindowsData;
using Pirates.Net.Summary;
using MVC.Initializations;

namespace Net.NetCommands
{
	public class MailUnreadSystemCommand : INetCommand<UnreadCount>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(UnreadCount data)
		{
			if(data==null)
				return;
			
			_postManager.UnreadSystemMessages = data.count;
		}
	}
}
