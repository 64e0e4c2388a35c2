/*
 * Data record for one resource deposit found by a navigator search, with its owner and remaining
 * resources.
 */
namespace Map
{
	public sealed class MapDepositNavigatorData : MapNavigatorData
	{
		public int Id;

		public string Icon;

		public int Level;

		public int ResourcesLeft;
		
		public int OwnerId;
		
		public string OwnerName;
		
		public string OwnerIcon;
		
		public int OwnerClanId;

		public string Name;

		public int ResourceId;
	}
}
