/*
 * Holds the current research and an array of researched entries.
 */
using Common.Data;

namespace Pirates.Records
{
	public class ResearchesSummary
	{
		public IdType currentResearch;

		public ResearchSummary[] researched;
	}
}
