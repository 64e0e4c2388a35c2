/*
 * Wraps an array of layouts, each holding a list of building placements.
 */
using Net.Summary;

namespace Net.Summary
{
	public class LayoutsSummary
	{
		public LayoutItemSummary[] layouts;
	}
}
