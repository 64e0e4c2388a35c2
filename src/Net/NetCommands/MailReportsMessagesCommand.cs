/*
 * Report handlers on PostManager. A report list goes to UpdateReports when both the list and its
 * items array are non-null. A single report goes to AddReport with both extra flags set to false.
 */
using Pirates.Managers;
using Pirates.Net.Summary;
using UnityEngine;
using Pirates;
using Pirates.UI.Components;
using UI.Windows;
using Locations;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Locations.Logics;


namespace Net.NetCommands
{
	public class MailReportsMessagesCommand : INetCommand<MapActionsReportsSummary>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(MapActionsReportsSummary data)
		{
			if(data==null || data.items==null)
				return;
			
			_postManager.UpdateReports(data);
		}
	}

	public class MapActionReportCommand : INetCommand<MapActionReportSummary>
	{
		[Injection.Inject]
		private PostManager _postManager;

		public void Execute(MapActionReportSummary data)
		{
			if(data==null)
				return;
			
			// This call passes both extra AddReport arguments as false, while
			// MailReportsMessageCommand passes only the report.
			_postManager.AddReport(data, false, false);
		}
	}
}
