/*
 * Clan record with an id, name, shield icon and two bonus values.
 */
namespace Pirates.Records
{
	public class LocationOwnerClanInfo
	{
		public int id;

		public string name;

		public string shieldIcon;

		public int ccBonusCapacity;

		public int ccBonusTime;
	}
}
