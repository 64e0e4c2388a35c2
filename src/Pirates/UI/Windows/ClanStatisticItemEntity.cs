/*
 * One statistics row. LastObject hides the separator line under the final row.
 */
namespace Pirates.UI.Windows
{
	public class ClanStatisticItemEntity
	{
		public string Name;
		public string Value;
		public bool LastObject;
		
	}
}
