/*
 * Receives a map actions report list, with a windows manager and a report configurator injected;
 * the handler returns when the payload or its items array is null.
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
	public class MapActionsReportsCommand : INetCommand<MapActionsReportsSummary>
	{
		[Injection.Inject]
		private IWindowsManager _windowsManager;

		[Injection.Inject]
		private ReportConfigurator _reportConfigurator;

		public void Execute(MapActionsReportsSummary data)
		{
			if(data==null || data.items==null)
				return;
		}

	}
}
