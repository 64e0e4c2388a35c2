/*
 * Adds a single map action report to PostManager through the one-argument AddReport; a null
 * payload is skipped.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.NetCommands
{
	public class MailReportsMessageCommand : INetCommand<MapActionReportSummary>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(MapActionReportSummary data)
		{
			if(data==null)
				return;
			
			_postManager.AddReport(data);
		}
	}
}
