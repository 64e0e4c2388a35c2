namespace Net.Summary
{
	/// <summary>
	/// Units cancelled from a training queue.
	/// </summary>
	public class UnitCancelSummary
	{
		public int objectId;

		/// <summary>
		/// Unit id.
		/// </summary>
		public int unitId;

		public int quantity;

		public int remainingTime;
	}
}
