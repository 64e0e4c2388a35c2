/*
 * Holds the initialization packet as public fields, one per table. Most tables are arrays of rows.
 * fightsData, missionsMap, missionsPaidItems, map and timeQuests are single objects, and
 * supportGameId and supportServerUrl are plain values. GetBuildings is the only behaviour: it
 * prefers this packet's buildings over what the base class supplies.
 */
using Common.Data;
using Net.Summary;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Records.Initializations;
using Pirates.Records.VIP;

namespace Records.Initialization
{
    /// <summary>
    /// The server's initialization packet: every record table of the game, read from its JSON
    /// onto these fields and handed to the record maps by ActionInitialization.
    /// </summary>
    public class InitializationRecord : InitializationRecordBase
    {
        public RequirementActorRecord[] requirements;
        public BuffRecord[] buffs;
        public GameBonus[] gameBonuses;
        public BuildingRecord[] buildings;
        public BuildingsCountPerCCLevelRecord[] buildingsCountPerCCLevel;
        public int[] experiencePerLevel;
        public UnitRecord[] units;
        public UnitItemRecord[] unitItems;
        public AchievementRecord[] achievements;
        public CardRecord[] cards;
        public IdType[] heroSlots;
        public HeroSetRecord[] heroSets;
        public ResearchTreeRecord[] researchTree;
        public ShopWindowRecord[] shopWindows;
        public BoostWindowRecord[] boostWindows;
        public RewardRecord[] rewards;
        /// <summary>
        /// A single record, unlike the row arrays around it.
        /// </summary>
        public FightDataRecord fightsData;
        public DesignationsRecord[] designations;
        public MissionRecord[] missions;
        public MissionMap missionsMap;
        public MissionsPaidItems missionsPaidItems;
        public ChapterRecord[] onlineCampaigns;
        public VIPRecord[] premium;
        public TimeForActionRecord[] timeForActions;
        public AttackDefenseDependenceItem[] attackDefenseDependencies;
        public LotRecord[] lots;
        public MapRecord map;
        public RegionRecord[] countries;
        public int supportGameId;
        public string supportServerUrl;
        public string[] userIcons;
        public TimeQuestsInitialize timeQuests;
        public FaqTopicRecord[] faq;
        public ConnectionSeriesInfoSummary[] connectionSeries;
        public SoundsRecord[] sounds;
        public ItemRecord[] items;
        /// <summary>
        /// Kept apart from items, although both hold ItemRecord rows.
        /// </summary>
        public ItemRecord[] resourceItems;
        public WatchTowerRecord[] watchtower;
        public ActionsRewardRecord[] actionsRewards;
        public CompetitionRecord[] competitions;
        public PriceRecord[] prices;
        public OfferDetailRecord[] offers;
        public GuideRecord[] guides;

        public override BuildingRecord[] GetBuildings()
        {
            // The ?? falls back to the base result only when buildings is null; an empty array
            // from the packet is returned as it is.
            return buildings ?? base.GetBuildings();
        }
    }
}
