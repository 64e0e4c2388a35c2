/*
 * Array of clan request entries delivered together as one list.
 */
namespace Pirates.Net.Summary
{
	public class ClanRequestsSummary
	{
		public ClanRequestSummary[] items;
	}
}
