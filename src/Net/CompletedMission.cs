namespace Net
{
	/// <summary>
	/// A finished mission with the stars earned and the crystals spent on it.
	/// </summary>
	public class CompletedMission
	{
		/// <summary>
		/// Порядковый номер
		/// </summary>
		public int serialNumber;

		/// <summary>
		/// Идентификатор завершенного задания
		/// </summary>
		public int id;

		/// <summary>
		/// Заслужено звезд
		/// </summary>
		public int stars;

		/// <summary>
		/// Потрачено on клик кристаллов
		/// </summary>
		public int cristalsSpent;
	}
}
