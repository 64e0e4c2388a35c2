/*
 * Carries the statistics builder that the detail window mediator runs when the window is shown.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Mediators 
{
	public sealed class StatisticsDetailWindowData : WindowData
	{
		public readonly IStatisticsBuilder Builder;
		
		public StatisticsDetailWindowData(IStatisticsBuilder builder)
		{
			Builder = builder;
		}
	}
}
