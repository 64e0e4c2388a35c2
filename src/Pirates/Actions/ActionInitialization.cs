/*
 * Loads the server's initialization record into the game's record maps and managers. Do hands the
 * Process coroutine to the task scheduler and returns false, so the action ends only when that
 * task's Complete event calls Complete. Process stops the load timer and preloader tracker, then
 * hops to a background thread for the bulk parsing. It comes back to the main thread only for the
 * final boost-window setup. GetResourceItems builds the resource list from the general item list
 * when the server sent none.
 */
using System.Collections;
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Records;
using Records.Initialization;
using Injection;
using Pirates.Records;
using Pirates.Records.Initialization;
using Pirates.Records.VIP;
using Tasks;
using Types;

namespace Pirates.Actions
{
    public class ActionInitialization : ActionBase
    {
        /// <summary>
        /// Record captured at construction; Do passes it to Process, which ends at once when it is
        /// null.
        /// </summary>
        private readonly InitializationRecord _data;

        [Inject] private RequirementRecordMap _requirementRecordMap;
        [Inject] private BuffRecordMap _buffRecordMapMap;
        [Inject] private BuildingRecordMap _buildingRecordMap;
        [Inject] private ShopItemMap _shopItemMap;
        [Inject] private BuildingsCountPerCCLevelRecordMap _buildingCountMap;
        [Inject] private ItemsMap _itemsMap;
        [Inject] private AchievementRecordMap _achievementRecordMap;
        [Inject] private FightsDataRecordMap _fightsDataRecordMap;
        [Inject] private ExperienceRecordMap _experienceMap;
        [Inject] private UnitRecordMap _unitRecordMap;
        [Inject] private UnitItemRecordMap _unitItemRecordMap;
        [Inject] private AudioManager _audioManager;
        [Inject] private RewardRecordMap _rewardRecordMap;
        [Inject] private DesignationsRecordMap _designationsRecordMap;
        [Inject] private SoundsRecordMap _soundsRecordMap;
        [Inject] private MissionRecordMap _missionRecordMap;
        [Inject] private PaidItemsRecordMap _paidItemsRecordMap;
        [Inject] private PreloaderTrackerManager _preloaderTrackerManager;
        [Inject] private OnlineCompanyRecordMap _onlineCompanyRecordMap;
        [Inject] private CardsRecordMap _cardsRecordMap;
        [Inject] private ResearchesRecordMap _researchesRecordMap;
        [Inject] private HeroSlotsRecordMap _heroSlotsRecordMap;
        [Inject] private HeroSetsRecordMap _heroSetsRecordMap;
        [Inject] private global::Records.WindowsRecordMap _windowsRecordMap;
        [Inject] private TimeForActionsRecordMap _timeForActionsRecordMap;
        [Inject] private VIPRecordMap _vipRecordMap;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ThingsManager _thingsManager;
        [Inject] private QuestsMap _questesMap;
        [Inject] private LotRecordMap _lotMap;
        [Inject] private MapDecorRecordMap _mapDecorRecordMap;
        [Inject] private MapDepositRecordMap _mapDepositRecordMap;
        [Inject] private MapNpcRecordMap _mapNpcRecordMap;
        [Inject] private MapUserRecordMap _mapUserRecordMap;
        [Inject] private RegionRecordMap _regionRecordMap;
        [Inject] private FaqRecordMap _faqRecordMap;
        [Inject] private GiftsManager _giftsManager;
        [Inject] private BoostsManager _boostsManager;
        [Inject] private WatchTowerRecordMap _watchTowerRecordMap;
        [Inject] private MapLocationSkinsRecordMap _locationSkinsRecordMap;
        [Inject] private AttackDefenseDependenceRecordMap _attackDefenseDependenceRecordMap;
        [Inject] private ActionRewardsRecordMap _actionRewardsRecordMap;
        [Inject] private PriceRecordMap _priceRecordMap;
        [Inject] private ITaskScheduler _scheduler;
        [Inject] private CompetitionManager _competitionManager;
        [Inject] private Records.Initialization.OfferDetailRecordMap _offerRecordMap;
        [Inject] private GuideRecordMap _guideRecordMap;

        public ActionInitialization(InitializationRecord data)
        {
            _data = data;
        }

        public override bool Do()
        {
            // Returning false leaves completion to the scheduler callback, which fires Complete
            // once the Process task has run through all its yields, including the early exit on
            // null data.
            _scheduler.Execute(Process(_data), TaskThreadExecute.Main).Complete += task=>  Complete();

            return false;
        }

        /// <summary>
        /// Each yield of TaskBackgroundThread or TaskMainThread asks the scheduler to run the
        /// following code on that thread. Everything between the two yields therefore runs off the
        /// main thread.
        /// </summary>
        private IEnumerator Process(InitializationRecord data)
        {
            if (data == null)
            {
                // With no data nothing is parsed and the tracker is left running, but the task
                // still ends and Complete still fires.
                yield break;
            }

            DebugTime.Stop("baseInfo");
            // These two calls come before the background switch, so they still run on the main
            // thread the task was started on.
            _preloaderTrackerManager.StopTracker(Tracker.Initialization);

            // From here to the TaskMainThread yield, parsing runs on a background thread.
            yield return new TaskBackgroundThread();

            
            _requirementRecordMap.Parse(data.requirements);
            _buffRecordMapMap.Parse(data.buffs, data.gameBonuses);
            _buildingRecordMap.Parse(data.GetBuildings());
            _buildingCountMap.Parse(data.buildingsCountPerCCLevel);
            _experienceMap.Parse(data.experiencePerLevel);
            _unitRecordMap.Parse(data.units);
            _unitItemRecordMap.Parse(data.unitItems);

            _achievementRecordMap.Parse(data.achievements);
            _cardsRecordMap.Parse(data.cards);
            _heroSlotsRecordMap.Parse(data.heroSlots);
            _heroSetsRecordMap.Parse(data.heroSets);
            _researchesRecordMap.Parse(data.researchTree);
            _windowsRecordMap.Parse(data.shopWindows);
            _rewardRecordMap.Parse(data.rewards);
            _fightsDataRecordMap.Parse(data.fightsData);
            _designationsRecordMap.Parse(data.designations);
            // Missions take both the mission list and the missions map in a single call.
            _missionRecordMap.Parse(data.missions, data.missionsMap);
            _paidItemsRecordMap.Parse(data.missionsPaidItems);
            _onlineCompanyRecordMap.Parse(data.onlineCampaigns);
            _vipRecordMap.Parse(data.premium);
            _timeForActionsRecordMap.Parse(data.timeForActions);
            _attackDefenseDependenceRecordMap.Parse(data.attackDefenseDependencies);
            _lotMap.Parse(data.lots);

            // All four map record maps receive the same data.map object, which may be null here;
            // only the location-skins call below is guarded.
            _mapDecorRecordMap.Parse(data.map);
            _mapDepositRecordMap.Parse(data.map);
            _mapNpcRecordMap.Parse(data.map);
            _mapUserRecordMap.Parse(data.map);
            _regionRecordMap.Parse(data.countries);
            _playerProfile.ServerData.SupportGameId = data.supportGameId;
            _playerProfile.ServerData.SupportServerUrl = data.supportServerUrl;
            _playerProfile.Parse(data.userIcons);

            _questesMap.Parse(data.timeQuests);
            _faqRecordMap.Parse(data.faq);
            _giftsManager.Parse(data.connectionSeries);
            _soundsRecordMap.Parse(data.sounds);
            // A resource list sent by the server is used as is. Otherwise one is derived from
            // data.items, and it stays null when data.items is null too.
            ItemRecord[] items = data.resourceItems == null ? GetResourceItems(data.items) : data.resourceItems;
            // Resources are parsed before the full item list.
            _itemsMap.ParseResources(items);
            _itemsMap.Parse(data.items);
         
            _thingsManager.SetShopItems(data.shopWindows);
            _watchTowerRecordMap.Parse(data.watchtower);
            _actionRewardsRecordMap.Parse(data.actionsRewards);
            // Two overloads on the same manager: first the game bonuses (also given to the buff
            // map above), then the competitions.
            _competitionManager.Parse(data.gameBonuses);
            _competitionManager.Parse(data.competitions);
            _priceRecordMap.Parse(data.prices);
            _offerRecordMap.Parse(data.offers);
            _guideRecordMap.Parse(data.guides);
            // The guard is needed because this call reads fields off data.map, not the object
            // itself.
            if (data.map != null)
            {
                _locationSkinsRecordMap.Parse(data.map.locationSkins, data.map.skinsPerCCLevel);
            }
           
            // Back on the main thread for the last step, so boost windows are set only after all
            // background parsing.
            yield return new TaskMainThread();
            _boostsManager.SetShopItems(data.boostWindows);
        }

        /// <summary>
        /// Keeps only Resource or Currency items, in input order, and takes just the first record
        /// seen for each id. Example: ids 5 (Resource), 5 (Resource), 7 (Currency), 9 (another
        /// type) give [first 5, 7]. A null input returns null, and an input with no matches returns
        /// an empty array.
        /// </summary>
        private ItemRecord[] GetResourceItems(ItemRecord[] items)
        {
            if (items == null)
            {
                return null;
            }

            List<ItemRecord> resourceItems = new List<ItemRecord>();
            // Ids already taken, so a later record with the same id is skipped.
            HashSet<int> parsedItemIds = new HashSet<int>();
            
            foreach (var item in items)
            {
                if (item.type == ItemTypes.Resource || item.type == ItemTypes.Currency)
                {
                    if (!parsedItemIds.Contains(item.id))
                    {
                        resourceItems.Add(item);
                        parsedItemIds.Add(item.id);
                    }
                    
                }
            }

            return resourceItems.ToArray();
        }
    }
}
