/*
 * Carries the id of a saved layout.
 */
namespace Net.Summary
{
	public class LayoutSavedSummary
	{
		public int id;
	}
}
