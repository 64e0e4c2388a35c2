namespace Net.Summary
{
	/// <summary>
	/// A training order placed in a building queue.
	/// </summary>
	public class UnitTrainSummary
	{
		/// <summary>
		/// Unit id.
		/// </summary>
		public int unitId;

		/// <summary>
		/// Queue position.
		/// </summary>
		public int queuePosition;

		/// <summary>
		/// Quantity.
		/// </summary>
		public int quantity;

		/// <summary>
		/// Building id.
		/// </summary>
		public int objectId;

		/// <summary>
		/// Remaining time.
		/// </summary>
		public int remainingTime;
	}
}
