/*
 * Basic clan identity: id, name and icon string.
 */
namespace Net.Summary
{
	public class ClanInfoSummary
	{
		public int id;
		public string name;
		public string icon;
	}
}
