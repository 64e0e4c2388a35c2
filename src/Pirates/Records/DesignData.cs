/*
 * Gathers the game's design-data record maps into one object whose fields are filled by an
 * injection framework through the Inject attribute. Each map is exposed through a read-only
 * property, so consumers reach every record lookup from one place. The class creates and parses
 * nothing itself, so its properties return null until injection has run.
 */
namespace Pirates.Records
{
	using Common.Data;
	using Injection;
	using global::Records;
	using global::Records.Initialization;
	
	public class DesignData
	{
		/// <summary>
		/// A public field with no wrapping property, unlike the protected maps below.
		/// </summary>
		[Inject]
		public ExperienceRecordMap ExperienceMap;

		[Inject]
		protected BuildingRecordMap _buildingRecordMap;

		[Inject]
		protected ShopItemMap _shopItemsMap;

		[Inject]
		protected BuildingsCountPerCCLevelRecordMap _buildingCountMap;

		/// <summary>
		/// This map is reachable both as a public field and through the ItemsMap property.
		/// </summary>
		[Inject]
		public ItemsMap _itemsMap;

		[Inject]
		protected UnitRecordMap _unitRecordMap;

		[Inject]
		protected UnitItemRecordMap _unitItemRecordMap;

		[Inject]
		protected SpellRecordMap _spellRecordMap;

		[Inject]
		protected FightsDataRecordMap _fightsDataRecordMap;

		[Inject]
		protected DesignationsRecordMap _designationsRecordMap;

		[Inject]
		protected SoundsRecordMap _soundsRecordMap;

        [Inject]
        protected RewardRecordMap _rewardRecordMap;

		[Inject]
		protected MissionRecordMap _missionRecordMap;

        [Inject]
        protected PaidItemsRecordMap _paidItemsRecordMap;

        [Inject]
        protected OnlineCompanyRecordMap _onlineCompanyRecordMap;

		/// <summary>
		/// Each property returns the injected instance as is and never creates a map on demand.
		/// </summary>
		public BuildingRecordMap BuildingRecordMap { get { return _buildingRecordMap; } }

		public ShopItemMap ShopItemMap { get { return _shopItemsMap; } }

		public DesignationsRecordMap DesignationRecordMap { get { return _designationsRecordMap; } }

		public ItemsMap ItemsMap { get { return _itemsMap; } }

		public BuildingsCountPerCCLevelRecordMap BuildingCountMap { get { return _buildingCountMap; } }

		public FightsDataRecordMap FightsDataRecordMap { get { return _fightsDataRecordMap; } }

		public UnitRecordMap UnitRecordMap { get { return _unitRecordMap; } }

		public UnitItemRecordMap UnitItemRecordMap { get { return _unitItemRecordMap; } }

		public SpellRecordMap SpellRecordMap { get { return _spellRecordMap; } }

        public RewardRecordMap RewardRecordMap { get { return _rewardRecordMap; } }

		public SoundsRecordMap SoundsRecordMap { get { return _soundsRecordMap; } }

		public MissionRecordMap MissionRecordMap { get { return _missionRecordMap; } }
        
        public PaidItemsRecordMap PaidItemsRecordMap { get { return _paidItemsRecordMap; } }

        public OnlineCompanyRecordMap OnlineCompanyRecordMap { get { return _onlineCompanyRecordMap; } }
	}
}
