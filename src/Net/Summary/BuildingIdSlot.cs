namespace Net.Summary
{
	/// <summary>
	/// Built through its constructor, which needs both values.
	/// </summary>
	public class BuildingIdSlot
	{
		/// <summary>
		/// Building id.
		/// </summary>
		public int buildingId;

		/// <summary>
		/// Available slot id.
		/// </summary>
		public int slotId;


		public BuildingIdSlot(int buildingId, int slotId)
		{
			this.buildingId = buildingId;
			this.slotId = slotId;
		}
	}
}
