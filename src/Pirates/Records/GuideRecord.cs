/*
 * Plain data for one guide entry: text and image, target object and action with id, level and
 * count, rating, experience, items and an orderId used for sorting.
 */
namespace Pirates.Records
{
	using Common.Data;
	using Pirates.Types;

	public class GuideRecord
	{
		public int id;
		public string name;
		public string description;
		public string image;
		public GameObjectType objectType;
		public GameActionType actionType;
		public int objectId;
		public int objectLevel;
		public int objectsCount;
		public int rating;
		public int exp;
		public ItemLevelCount[] items;
		public int orderId;
	}
}
