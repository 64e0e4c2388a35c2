
namespace Records.Initialization
{
	/// <summary>
	/// None is declared last but has the value 0, so it is still the default.
	/// </summary>
	public enum TypeQuest
	{
		/// <summary>
		/// Обычные квесты
		/// </summary>
		Ordinary=1,
		/// <summary>
		/// Клановые квесты
		/// </summary>
		Clans=2,
		/// <summary>
		/// Вип квесты
		/// </summary>
		Vip=3,
		None=0
	}
}
