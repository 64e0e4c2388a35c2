/*
 * Array of clan search results delivered as one list.
 */
namespace Net.Summary
{
	public class ClanListSummary
	{
		public SearchClanSummary[] clans;
	}
}
