using Common.Data;

namespace Net.Summary.Items
{
	/// <summary>
	/// chests holds what came back to the inventory; items holds everything received.
	/// </summary>
	public class OpenRandomChestSummary
	{
		/// <summary>
		/// Вернулось в инвентарь
		/// </summary>
		public ItemLevelCount chests;

		/// <summary>
		/// Сколько всего получили предметов
		/// </summary>
		public ItemLevelCount[] items;
	}
}
