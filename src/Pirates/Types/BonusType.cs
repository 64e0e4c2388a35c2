namespace Pirates.Types
{
	/// <summary>
	/// Kinds of reward record (RewardRecord.type) the client acts on itself. Types 1, 2, 8 and 11
	/// are building bonuses (RewardRecord.NeedBuildingId); GetResources adds param2 of resource
	/// param1 to the storage.
	/// </summary>
	public enum BonusType
	{
		GetResources = 3
	}
}
