using Common.Data;

namespace Net.Summary
{
	/// <summary>
	/// Units that were produced when training finished.
	/// </summary>
	public class UnitFinishSummary
	{
		/// <summary>
		/// Building id.
		/// </summary>
		public int objectId;

		/// <summary>
		/// Produced units quantity.
		/// </summary>
		public ItemQuantity[] units;
	}
}
