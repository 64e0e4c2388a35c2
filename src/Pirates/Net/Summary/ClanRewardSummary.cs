/*
 * Checkpoint data holding a single ItemLevelCount as its rewards.
 */
using Common.Data;

namespace Pirates.Net.Summary
{
	public class CheckPointInfo
	{
		public ItemLevelCount rewards;
	}
}
