using Common.Data;

namespace Pirates.Net.Summary
{
	/// <summary>
	/// Reward granted at one check point.
	/// </summary>
	public class СheckPointInfo
	{
		public ItemLevelCount rewards;
	}
}
