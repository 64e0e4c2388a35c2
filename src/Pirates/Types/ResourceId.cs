namespace Pirates.Types
{
	/// <summary>
	/// The item ids of the produced resources (the same as ResourceType), under the names the
	/// statistics use, and their text keys.
	/// </summary>
	public static class ResourceId
	{
		public const int Food = (int)ResourceType.FOOD;
		public const int Wood = (int)ResourceType.WOOD;
		public const int Ore = (int)ResourceType.IRON;
		public const int Stone = (int)ResourceType.STONE;
		public const int Gold = (int)ResourceType.GOLD;

		public const int FOOD = Food;
		public const int WOOD = Wood;
		public const int ORE = Ore;
		public const int STONE = Stone;
		public const int GOLD = Gold;

		/// <summary>
		/// The text key of a resource ("food", "wood", ...); empty for another id.
		/// </summary>
		public static string GetKeyName(int resourceId)
		{
			switch (resourceId)
			{
				case Food: return "food";
				case Wood: return "wood";
				case Ore: return "ore";
				case Stone: return "stone";
				case Gold: return "gold";
				default: return string.Empty;
			}
		}
	}
}
