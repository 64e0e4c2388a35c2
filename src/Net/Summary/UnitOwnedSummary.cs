using Common.Data;

namespace Net.Summary
{
	/// <summary>
	/// Unit counts by state; totalAlive covers training, available and treating together.
	/// </summary>
	public class UnitOwnedSummary
	{
		public ItemLevelCount[] available;

		/// <summary>
		/// Already in training.
		/// </summary>
		public ItemLevelCount[] training;

		/// <summary>
		/// Alive units (training, available, treating) total count.
		/// </summary>
		public ItemLevelCount[] totalAlive;

		public ItemLevelCount[] inPool;

		/// <summary>
		/// In treating.
		/// </summary>
		public ItemLevelCount[] treating;

		public ItemLevelCount[] wounded;

		/// <summary>
		/// Dead ones.
		/// </summary>
		public ItemLevelCount[] killed;
	}
}
