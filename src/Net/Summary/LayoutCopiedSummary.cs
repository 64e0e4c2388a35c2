/*
 * Records a layout copy by its from and to ids.
 */
namespace Net.Summary
{
	public class LayoutCopiedSummary
	{
		public int from;

		public int to;
	}
}
