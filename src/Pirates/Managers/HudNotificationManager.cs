/*
 * Turns game events from the player's own location and from global managers into HUD notifications
 * and raises them through the ShowNotification event. Initialize only listens for a location load.
 * Loading binds the event handlers for the self location, and UnLoading removes them. Each handler
 * builds a HudMessage and passes it to ShowMessage. ShowMessage first runs the formatter
 * registered for the message's type, which fills in title, description, icon and reward slots, and
 * then queues the message. On each TICK, once a short delay has passed, DispatchMessages decides
 * which queued messages to show and then empties the queue.
 */
#region Using Directives

using Common.Data;

using Injection;

using Managers;

using MVC.Initializations;

using Pirates.UI;
using Pirates.UI.Components;
using Pirates.UI.HudNotification.Data;

using Records;
using Records.Initialization;

using System;
using System.Collections.Generic;
using System.Linq;
using Types;

using UnityEngine;

using Utilities;
using Locations;
using Pirates.Types;

using Utilities.ExtensionsMethods;
using Map;
using Locations.Managers;
using Locations.Logics;
using Pirates.Records;
using Pirates.Net.Summary;
using System.ComponentModel;
using Locations.Logics.Train;
using Integration;

#endregion

namespace Pirates.Managers
{
	/// <summary>
	/// Implements IHudNotification on top of Manager; the only output is the ShowNotification
	/// event, and every other member feeds the queue that leads to it.
	/// </summary>
	public class HudNotificationManager : Manager, IHudNotification
	{

        /// <summary>
        /// Raised once for each message that DispatchMessages chooses to show, after that message
        /// has been fully formatted.
        /// </summary>
        public event Action<HudMessage> ShowNotification;

		/// <summary>
		/// The fields marked with Inject are filled from outside; many handlers still test them for
		/// null before use, so a missing dependency usually just suppresses that notification.
		/// </summary>
		[Inject]
		private ItemsMap _itemsMap;

		[Inject]
		private GuideRecordMap _guideRecordMap;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private CardManager _cardManager;

		[Inject]
		private CardsRecordMap _cardRecordMap;

		[Inject]
		private ResearchesRecordMap _researchesRecordMap;

		[Inject]
		private ThingsManager _thingsManager;

		[Inject]
		private BoostsManager _boostsManager;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private VIPManager _VIPManager;

		[Inject]
		private QuestManager _questManager;

		[Inject]
		private RuneManager _runeManager;

		[Inject]
		private HeroInventoryManager _heroInventoryManager;

		[Inject]
		private PurchaseManager _purchaseManager;

		[Inject]
		private BuildingRecordMap _buildingRecordMap;

		[Inject]
		private ColorLevelItemConfigurator _colorLevelItemConfigurator;

        /// <summary>
        /// Supplies the current user's MarchManager through its User property whenever
        /// USER_MAP_UPDATE fires.
        /// </summary>
        [Inject]
        private MapMarchManager _mapMarchManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        protected BuffRecordMap _buffRecordMap;

        [Inject]
        private PostManager _postManager;

        [Inject]
        private ClanHelpManager _clanHelpManager;

        [Inject]
        private DesignationsRecordMap _designationsRecordMap;

        [Inject]
        private MapActiveMarchesManager _mapActiveMarchesManager;

        [Inject]
        private ClanManager _clanManager;

        [Inject]
        private LevelManager _levelManager;

        [Inject]
        private CompetitionManager _competitionManager;

        [Inject]
        private GuideManager _guideManager;

        /// <summary>
        /// The march manager whose ADD and UPDATE events are currently bound; UserMapUpdate
        /// replaces it, and march handlers read marches from it.
        /// </summary>
        private MarchManager _marchManager;

        /// <summary>
        /// Maps each NotificationType to the formatter that completes a message of that type; it
        /// stays null until the first MessageGenerator call builds it.
        /// </summary>
        private Dictionary<NotificationType, Action<HudMessage>> _messageDictionary;

        /// <summary>
        /// These location-scoped logics and managers are taken from the self location in Loading
        /// and kept so UnLoading can detach the same instances.
        /// </summary>
        private LocationUpgradeLogic _locationUpgradeLogic;

        private LocationBuildingManager _locationBuildingManager;

        private LocationChangeBuildingTypeLogic _locationChangeBuildingTypeLogic;

        private LocationUnitTrainLogic _locationUnitTrainLogic;

        private LocationUnitTreatmentLogic _locationUnitTreatmentLogic;

        private LocationKilledUnitManager _locationKilledUnitManager;

        private CraftLogic _craftLogic;

		/// <summary>
		/// Pending messages, in arrival order; MessagesHandler appends to it and DispatchMessages
		/// empties it.
		/// </summary>
		private List<HudMessage> _messages = new List<HudMessage>();

		/// <summary>
		/// Caps the icon-and-count slots in quest and guide rewards; for example, 9 plain rewards
		/// produce 6 slots, and a guide adds 2 more for a total of 8.
		/// </summary>
		private int _maxRewardLenghth = 6;

		/// <summary>
		/// Caps the named slots of a chest whose contents include things; 5 such rewards show only
		/// the first 2.
		/// </summary>
		private int _maxChestRewardLenghth = 2;

		/// <summary>
		/// Caps the lines shown for returned craft materials after merging; 4 distinct goods show
		/// the first 3.
		/// </summary>
		private int _maxCraftRewardLenghth = 3;

		/// <summary>
		/// Added to UnscaladeTime when the first message enters an empty queue, so messages
		/// arriving within this window are dispatched together.
		/// </summary>
		private const float _messageDelay = 0.3f;
		/// <summary>
		/// The earliest moment the queue may be dispatched; for example, a first message at 10.0
		/// sets 10.3, a second at 10.2 leaves it unchanged, and the first tick after 10.3
		/// dispatches both.
		/// </summary>
		private float _firstMessageTime = 0.0f;

		/// <summary>
		/// The loaded self location, kept so its Unload handler can be removed in UnLoading or
		/// Dispose.
		/// </summary>
		private Location _selfLocation;

		/// <summary>
		/// Ids of own marches already announced as on position, so later UPDATE events for the same
		/// march do not repeat the notice; an id is removed when that march returns.
		/// </summary>
		private HashSet<int> _marchSet = new HashSet<int>();

		/// <summary>
		/// Invoking a delegate that is null throws in C#, so the event is raised only when at least
		/// one listener is attached.
		/// </summary>
		private void ShowNotificationHandler(HudMessage notification)
		{
			if (ShowNotification != null)
			{
				ShowNotification(notification);
			}
		}

		/// <summary>
		/// Only the Loading hook is set here; every other subscription waits until a self location
		/// has loaded.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			if (_locationModel != null)
			{
				_locationModel.Loading += Loading;
			}
		}

		/// <summary>
		/// Detaches the Loading handler and, if a self location is held, its Unload handler.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			if (_locationModel != null) {
				_locationModel.Loading -= Loading;
			}

			if (_selfLocation) {
				_selfLocation.Unload -= UnLoading;
			}
		}

		/// <summary>
		/// Common entry point for every event handler; a message that fails its own truth test is
		/// dropped before any formatting or queuing.
		/// </summary>
		public void ShowMessage(HudMessage message)
		{
			if (!message)
			{
				return;
			}

			// Formatting must happen before queuing, because dispatch forwards the message object
			// as it is and the formatters fill in its visible text and icons.
			MessageGenerator(message);

			MessagesHandler(message);
		}

		#region HANDLERS
        /// <summary>
        /// Moves the ADD and UPDATE handlers from the previous user march manager to the new one;
        /// detaching first prevents the old manager from still calling in.
        /// </summary>
        private void UserMapUpdate()
        {
            if (_marchManager != null)
            {
                _marchManager.ADD -= MarchManagerADD;
                _marchManager.UPDATE -= MarchManagerUPDATE;
            }

            // If User is null here, march add and update notices stop until the next
            // USER_MAP_UPDATE.
            _marchManager = _mapMarchManager.User;

            if (_marchManager != null)
            {
                _marchManager.ADD += MarchManagerADD;
                _marchManager.UPDATE += MarchManagerUPDATE;
            }
        }

		/// <summary>
		/// Runs on every TICK while the self location is loaded, and does nothing until the delay
		/// has passed and the queue holds something.
		/// </summary>
		private void HudNotificationManagerTICK()
		{
			if (IsTimeToAddNotification)
			{
				DispatchMessages();
			}
		}

		/// <summary>
		/// The timer starts only when the queue goes from empty to non-empty, so a steady stream of
		/// messages cannot keep pushing dispatch back.
		/// </summary>
		private void MessagesHandler(HudMessage message)
		{
			if (_messages.Count == 0)
			{
				_firstMessageTime = UnscaladeTime + _messageDelay;
			}

			_messages.Add(message);
		}

		/// <summary>
		/// Requires strictly later time and a non-empty queue; once dispatch clears the queue, the
		/// condition stays false until a new message restarts the timer.
		/// </summary>
		private bool IsTimeToAddNotification
		{
			get
			{
				return _firstMessageTime < UnscaladeTime && _messages.Count > 0;
			}
		}

		private void AnalizeMessages()
		{
			if (_messages.IsNullOrEmpty())
			{
				return;
			}

			HudMessage boughtMessage = GetMessageOfType(NotificationType.ItemBought);
			HudMessage usedMessage = GetMessageOfType(NotificationType.ItemUsed);
			HudMessage chestMessage = GetMessageOfType(NotificationType.ChestReward);

			if (boughtMessage && usedMessage && _messages.Count == 2)
			{
				_messages.Remove(boughtMessage);
			}

			if (boughtMessage && usedMessage && _messages.Count > 2)
			{
				_messages.Remove(usedMessage);
				_messages.Remove(boughtMessage);
			}

			if (chestMessage && chestMessage.Resources.IsNullOrEmpty())
			{
				_messages.Remove(chestMessage);
			}
		}

		/// <summary>
		/// Has two modes, depending on whether an ItemBought or ItemUsed message is waiting; in
		/// both modes the whole queue is cleared afterwards, so unshown messages are discarded, not
		/// kept for later.
		/// </summary>
		private void DispatchMessages()
		{
			if (_messages.IsNullOrEmpty())
			{
				return;
			}

			HudMessage boughtMessage = GetMessageOfType(NotificationType.ItemBought);
			HudMessage usedMessage = GetMessageOfType(NotificationType.ItemUsed);

			// With no bought or used item, messages are shown in order but consecutive messages of
			// the same type collapse into the first; [QuestCompleted, QuestReward, QuestReward,
			// MessageRecieved] shows three notifications.
			if (boughtMessage == null && usedMessage == null)
			{
				HudMessage lastShown = null;
				foreach (HudMessage message in _messages)
				{
					if (message == null)
					{
						continue;
					}

					// Only the previously shown message is compared, so non-adjacent repeats
					// survive: [A, B, A] shows all three.
					bool isNewType = lastShown == null || lastShown.Type != message.Type;
					if (isNewType)
					{
						lastShown = message;
						ShowNotificationHandler(message);
					}
				}

				_messages.Clear();
				return;
			}

			// If any bought or used item message is queued, only the newest queued message is
			// shown; [ItemBought, ItemUsed] shows just ItemUsed, and a null last entry shows
			// nothing.
			HudMessage lastMessage = _messages[_messages.Count - 1];
			if (lastMessage != null)
			{
				ShowNotificationHandler(lastMessage);
			}

			_messages.Clear();
		}

		private bool CheckMessageType(NotificationType type)
		{
			if (_messages.IsNullOrEmpty())
			{
				return false;
			}

			foreach (HudMessage hudMessage in _messages)
			{
				if (hudMessage == null)
				{
					continue;
				}

				if (hudMessage.Type == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Linear scan that returns the first non-null queued message of the given type, or null
		/// when the queue is empty or holds none.
		/// </summary>
		private HudMessage GetMessageOfType(NotificationType type)
		{
			if (_messages.IsNullOrEmpty())
			{
				return null;
			}

			foreach (HudMessage hudMessage in _messages)
			{
				if (hudMessage == null)
				{
					continue;
				}

				if (hudMessage.Type == type)
				{
					return hudMessage;
				}
			}
			return null;
		}

		/// <summary>
		/// Fills a ChestReward message from the chest's own record, looked up by the id and level
		/// in ItemInfo; any failed lookup leaves Resources unset.
		/// </summary>
		private void AddToChestMessageReward(HudMessage message)
		{
			if (!message || message.ItemInfo == null)
			{
				return;
			}

			// The record's items array lists what the chest holds, and this becomes the reward
			// list shown.
			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			if (itemByIdAndLevel.items.IsNullOrEmpty())
			{
				return;
			}

			AddToChestMessageReward(message, itemByIdAndLevel.items);
		}

		/// <summary>
		/// Chooses between two layouts: when any reward is a thing, it shows up to two named
		/// entries without quantities; otherwise it converts the rewards and uses the quest layout
		/// with icons and counts, or a single rune or material.
		/// </summary>
		private void AddToChestMessageReward(HudMessage message, ItemLevelCount[] rewards)
		{
			if (message == null || rewards.IsNullOrEmpty())
			{
				return;
			}

			// One thing anywhere in the list is enough to use the named layout for all entries.
			bool containsItems = IsChestContainsItems(rewards);
			if (containsItems)
			{
				int slotCount = (rewards.Length > _maxChestRewardLenghth) ? _maxChestRewardLenghth : rewards.Length;
				// Slots whose reward is null or has no item record are left null in the array, so
				// whatever reads Resources must skip null entries.
				message.Resources = new ResourceItem[slotCount];
				for (int i = 0; i < slotCount; i++)
				{
					if (rewards[i] == null)
					{
						continue;
					}

					ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(rewards[i].id, rewards[i].level);
					if (itemByIdAndLevel == null)
					{
						continue;
					}

					message.Resources[i] = new ResourceItem
					{
						Icon = _spriteManager.GetSprite(itemByIdAndLevel.icon),
						Name = GetColoredLocolizedText(itemByIdAndLevel.name)
					};
				}
				return;
			}

			// The converted array keeps the original indexes, so a null input entry remains a null
			// entry.
			IdLevelCount[] array = new IdLevelCount[rewards.Length];
			for (int j = 0; j < rewards.Length; j++)
			{
				if (rewards[j] == null)
				{
					continue;
				}

				array[j] = new IdLevelCount { id = rewards[j].id, level = rewards[j].level, count = rewards[j].count };
			}
			AddToQuestMessageReward(message, array);
		}

		/// <summary>
		/// If any reward is a rune or material, only the first such item is shown, by name and
		/// coloured level, and the other rewards are dropped; otherwise up to _maxRewardLenghth
		/// icon-and-count slots are shown.
		/// </summary>
		private void AddToQuestMessageReward(HudMessage message, IdLevelCount[] rewards)
		{
			if (message == null || rewards.IsNullOrEmpty())
			{
				return;
			}
			// If the rune or material record cannot be found, the method returns without setting
			// Resources, so the message shows no rewards at all.
			int runeOrMaterialIndex = FindRuneOrMaterialIndex(rewards);
			if (runeOrMaterialIndex != -1 && runeOrMaterialIndex < rewards.Length && rewards[runeOrMaterialIndex] != null)
			{
				ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(rewards[runeOrMaterialIndex].id, rewards[runeOrMaterialIndex].level);
				if (itemByIdAndLevel != null)
				{
					message.Resources = new ResourceItem[1];
					message.Resources[0] = new ResourceItem
					{
						Icon = _spriteManager.GetSprite(itemByIdAndLevel.icon),
						Name = string.Format("{0} {1}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level))
					};
				}
				return;
			}

			// For example, 8 plain rewards give 6 slots filled from rewards[0] to rewards[5]; the
			// last two are not shown.
			int slotCount = (rewards.Length > _maxRewardLenghth) ? _maxRewardLenghth : rewards.Length;
			message.Resources = new ResourceItem[slotCount];
			for (int i = 0; i < slotCount; i++)
			{
				if (rewards[i] == null)
				{
					continue;
				}

				ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(rewards[i].id, rewards[i].level);
				if (itemRecord == null)
				{
					continue;
				}

				message.Resources[i] = new ResourceItem
				{
					Icon = _spriteManager.GetSprite(itemRecord.icon),
					Quantity = rewards[i].count
				};
			}
		}

		/// <summary>
		/// Uses the same layout as AddToQuestMessageReward and appends two entries, for exp and for
		/// rating; on the rune or material path it returns before that, so exp and rating are not
		/// shown in that case.
		/// </summary>
		private void AddToGuideMessageReward(HudMessage message, ItemLevelCount[] rewards, int exp, int rating)
		{
			if (message == null || rewards.IsNullOrEmpty())
			{
				return;
			}

			int runeOrMaterialIndex = FindRuneOrMaterialIndex(rewards);
			if (runeOrMaterialIndex != -1 && runeOrMaterialIndex < rewards.Length && rewards[runeOrMaterialIndex] != null)
			{
				ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(rewards[runeOrMaterialIndex].id, rewards[runeOrMaterialIndex].level);
				if (itemByIdAndLevel != null)
				{
					message.Resources = new ResourceItem[1];
					message.Resources[0] = new ResourceItem
					{
						Icon = _spriteManager.GetSprite(itemByIdAndLevel.icon),
						Name = string.Format("{0} {1}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level))
					};
				}
				return;
			}

			int slotCount = (rewards.Length > _maxRewardLenghth) ? _maxRewardLenghth : rewards.Length;
			// Two extra slots are reserved after the item slots; with 3 rewards the array has 5
			// entries, and exp and rating sit at indexes 3 and 4.
			message.Resources = new ResourceItem[slotCount + 2];
			for (int i = 0; i < slotCount; i++)
			{
				if (rewards[i] == null)
				{
					continue;
				}

				ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(rewards[i].id, rewards[i].level);
				if (itemRecord == null)
				{
					continue;
				}

				message.Resources[i] = new ResourceItem
				{
					Icon = _spriteManager.GetSprite(itemRecord.icon),
					Quantity = rewards[i].count
				};
			}

			// Slots slotCount and slotCount + 1 are always written, so the extra two entries are never null,
			// even when item slots are.
			message.Resources[slotCount] = new ResourceItem
			{
				Icon = _spriteManager.GetSprite("boost_hero"),
				Quantity = exp
			};

			message.Resources[slotCount + 1] = new ResourceItem
			{
				Icon = _spriteManager.GetSprite("competition_icon_09"),
				Quantity = rating
			};
		}

		/// <summary>
		/// Returns true at the first non-null entry whose id _thingsManager reports as a thing; a
		/// null or empty array gives false.
		/// </summary>
		private bool IsChestContainsItems(ItemLevelCount[] rewards)
		{
			if (rewards.IsNullOrEmpty())
			{
				return false;
			}

			foreach (ItemLevelCount itemLevelCount in rewards)
			{
				if (itemLevelCount == null)
				{
					continue;
				}

				if (_thingsManager.IsThing(itemLevelCount.id))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Looks items up by id only, ignoring level, and returns the index of the first rune or
		/// material, or -1 when there is none or the array is empty.
		/// </summary>
		private int FindRuneOrMaterialIndex(IdLevelCount[] rewards)
		{
			if (rewards.IsNullOrEmpty())
			{
				return -1;
			}

			for (int i = 0; i < rewards.Length; i++)
			{
				if (rewards[i] == null)
				{
					continue;
				}

				ItemRecord itemById = _itemsMap.GetItemById(rewards[i].id);
				if (itemById == null)
				{
					continue;
				}

				if (itemById.type == ItemTypes.Rune || itemById.type == ItemTypes.Material)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Same search as the IdLevelCount overload, for the ItemLevelCount reward arrays used by
		/// chests and guides.
		/// </summary>
		private int FindRuneOrMaterialIndex(ItemLevelCount[] rewards)
		{
			if (rewards.IsNullOrEmpty())
			{
				return -1;
			}

			for (int i = 0; i < rewards.Length; i++) {
				if (rewards [i] == null) {
					continue;
				}

				ItemRecord itemById = _itemsMap.GetItemById (rewards [i].id);
				if (itemById == null) {
					continue;
				}

				if (itemById.type == ItemTypes.Rune || itemById.type == ItemTypes.Material) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Localizes the key and wraps the result in a Unity rich-text white colour tag;
		/// GetColoredText below does the same for text that is already final.
		/// </summary>
		private string GetColoredLocolizedText(string key)
		{
			return string.Format("<color=white>{0}</color>", _localizationManager.Get(key));
		}

		private string GetColoredText(string text)
		{
			return string.Format("<color=white>{0}</color>", text);
		}

		#endregion

		#region Message generator

		/// <summary>
		/// Acts only for the player's own location, and only if it exposes Logics and Managers; it
		/// stores that location and binds every notification source, global managers included, so
		/// no notices arrive before such a location loads.
		/// </summary>
		private void Loading(Location location)
		{
			if (location == null || location.Logics == null || location.Managers == null || !location.IsSelf)
			{
				return;
			}

			// The Unload hook is what triggers UnLoading and the removal of everything bound
			// below.
			_selfLocation = location;
			_selfLocation.Unload += UnLoading;

			_locationUpgradeLogic = location.Logics.Get<LocationUpgradeLogic>();
			_locationBuildingManager = location.Managers.Get<LocationBuildingManager>();
			_locationChangeBuildingTypeLogic = location.Get<LocationChangeBuildingTypeLogic>();
			_locationUnitTrainLogic = location.Logics.Get<LocationUnitTrainLogic>();
			_locationUnitTreatmentLogic = location.Logics.Get<LocationUnitTreatmentLogic>();
			_locationKilledUnitManager = location.Managers.Get<LocationKilledUnitManager>();
			_craftLogic = location.Get<CraftLogic>();

			if (_craftLogic != null)
			{
				_craftLogic.COMPLETE += CraftComplete;
				// Materials returned by a craft are reported through the craft-cancel handler.
				_craftLogic.RETURN_MATERIALS += CraftLogicCANCEL;
			}

			if (_locationUpgradeLogic != null)
			{
				_locationUpgradeLogic.FINISH += BuildingUpgradeFinish;
			}

			if (_locationChangeBuildingTypeLogic != null)
			{
				_locationChangeBuildingTypeLogic.OnFinishChangeType += ChangeBuildingTypeFinish;
			}

			if (_locationUnitTrainLogic != null)
			{
				_locationUnitTrainLogic.FINISH_TRAIN += FinishTrain;
			}

			if (_locationUnitTreatmentLogic != null)
			{
				_locationUnitTreatmentLogic.FINISH_TREAT += FinistTreat;
			}

			if (_locationKilledUnitManager != null)
			{
				_locationKilledUnitManager.KILLED_UNITS_REMOVE += KilledUnitManagerCHANGE;
			}

			if (_cardManager != null) {
				_cardManager.OnResearch += CardManagerOnResearch;
			}

			if (_thingsManager != null) {
				_thingsManager.BoughtItem += ThingsManagerBoughtItem;
				_thingsManager.RemovedItem += ThingsManagerRemovedItem;
				_thingsManager.GetRandomChestReward += GetRandomChestReward;
			}

			if (_boostsManager != null) {
				_boostsManager.BoostActivated += BoostActivated;
			}

			if (_heroManager != null) {
				_heroManager.OnChangeInventorySize += OnChangeInventorySize;
				_heroManager.OnChangeName += OnChangeHeroName;
				_heroManager.OnChangeUnitId += OnChangeUnitIdHero;
			}

			if (_VIPManager) {
				_VIPManager.ACTIVATE += VIPManager_ACTIVATE;
				// Extending VIP uses the same handler as activation, so both show the activated
				// notice.
				_VIPManager.EXTEND += VIPManager_ACTIVATE;
				_VIPManager.FINISH += VIPManager_FINISH;
			}

			if (_questManager != null) {
				_questManager.QuestCompleated += QuestCompleated;
				_questManager.GetQuestReward += GetQuestReward;
			}

			if (_guideManager != null)
			{
				_guideManager.CLAIMED += GuideClaimed;
			}

			if (_runeManager != null) {
				_runeManager.OnRuneInserted += OnRuneInserted;
				_runeManager.OnRuneExtracted += OnRuneExtracted;
			}

			if (_heroInventoryManager != null) {
				_heroInventoryManager.OnEquipmentChange += OnEquipmentChange;
			}

			if (_purchaseManager != null) {
				_purchaseManager.PURCHASE_PROCESSED += PurchaseProcessed;
			}

			if (_clanManager != null) {
				_clanManager.ROTATION += ClanManagerRotation;
				_clanManager.SHOP_PURCHASE += ClanManager_SHOP_PURCHASE;
			}

            if (_playerInfo != null)
            {
                _playerInfo.CLAN_ID += CLAN_ID;
            }

            if (_mapMarchManager != null)
            {
                // March ADD and UPDATE handlers are not bound here; they are attached later, when
                // this event calls UserMapUpdate.
                _mapMarchManager.USER_MAP_UPDATE += UserMapUpdate;
            }

            if (_postManager != null)
            {
                _postManager.ADD_DIALOG += PostManager_ADD_DIALOG;
                _postManager.ADD_MESSAGE += PostManager_ADD_MESSAGE;
                _postManager.ADD_REPORT += PostManager_ADD_REPORT;
            }

            if (_clanHelpManager != null)
            {
                _clanHelpManager.USER_HELP += ClanHELP;
            }

            // These two subscriptions have no null guard, so both injected managers must be
            // present when a self location loads.
            _mapActiveMarchesManager.REMOVE += MarchManagerREMOVE;
			_competitionManager.COMPETITION_CHECK_POINT += CompetitionCheckPoint;

			// Starts the periodic dispatch check; UnLoading removes it, so queued messages stay
			// put while no self location is loaded.
			TICK += HudNotificationManagerTICK;
		}

		/// <summary>
		/// Mirrors Loading handler for handler, and also detaches the current user march manager
		/// bound through UserMapUpdate.
		/// </summary>
		private void UnLoading(Location location)
		{
			if (_selfLocation) {
				_selfLocation.Unload -= UnLoading;
			}

			if (_locationUpgradeLogic != null)
			{
				_locationUpgradeLogic.FINISH -= BuildingUpgradeFinish;
			}

			if (_locationChangeBuildingTypeLogic != null)
			{
				_locationChangeBuildingTypeLogic.OnFinishChangeType -= ChangeBuildingTypeFinish;
			}

			if (_locationUnitTrainLogic)
			{
				_locationUnitTrainLogic.FINISH_TRAIN -= FinishTrain;
			}

			if (_locationUnitTreatmentLogic)
			{
				_locationUnitTreatmentLogic.FINISH_TREAT -= FinistTreat;
			}

			if (_locationKilledUnitManager)
			{
				_locationKilledUnitManager.KILLED_UNITS_REMOVE -= KilledUnitManagerCHANGE;
			}

			if (_cardManager != null) {
				_cardManager.OnResearch -= CardManagerOnResearch;
			}

			if (_craftLogic != null)
			{
				_craftLogic.COMPLETE -= CraftComplete;
				_craftLogic.RETURN_MATERIALS -= CraftLogicCANCEL;
			}

			if (_thingsManager != null) {
				_thingsManager.BoughtItem -= ThingsManagerBoughtItem;
				_thingsManager.RemovedItem -= ThingsManagerRemovedItem;
				_thingsManager.GetRandomChestReward -= GetRandomChestReward;
			}

			if (_boostsManager != null) {
				_boostsManager.BoostActivated -= BoostActivated;
			}

			if (_heroManager != null) {
				_heroManager.OnChangeInventorySize -= OnChangeInventorySize;
				_heroManager.OnChangeName -= OnChangeHeroName;
				_heroManager.OnChangeUnitId -= OnChangeUnitIdHero;
			}

			if (_VIPManager) {
				_VIPManager.ACTIVATE -= VIPManager_ACTIVATE;
				_VIPManager.EXTEND -= VIPManager_ACTIVATE;
				_VIPManager.FINISH -= VIPManager_FINISH;
			}

			if (_questManager != null) {
				_questManager.QuestCompleated -= QuestCompleated;
				_questManager.GetQuestReward -= GetQuestReward;
			}

			if (_guideManager != null)
			{
				_guideManager.CLAIMED -= GuideClaimed;
			}

			if (_runeManager != null) {
				_runeManager.OnRuneInserted -= OnRuneInserted;
				_runeManager.OnRuneExtracted -= OnRuneExtracted;
			}

			if (_heroInventoryManager != null) {
				_heroInventoryManager.OnEquipmentChange -= OnEquipmentChange;
			}

			if (_purchaseManager != null) {
				_purchaseManager.PURCHASE_PROCESSED -= PurchaseProcessed;
			}

			if (_clanManager != null) {
				_clanManager.ROTATION -= ClanManagerRotation;
				_clanManager.SHOP_PURCHASE -= ClanManager_SHOP_PURCHASE;
			}

            if (_playerInfo != null)
            {
                _playerInfo.CLAN_ID -= CLAN_ID;
            }

            if (_marchManager != null)
            {
                _marchManager.ADD -= MarchManagerADD;
                _marchManager.UPDATE -= MarchManagerUPDATE;
            }

            if (_postManager != null)
            {
                _postManager.ADD_DIALOG -= PostManager_ADD_DIALOG;
                _postManager.ADD_MESSAGE -= PostManager_ADD_MESSAGE;
                _postManager.ADD_REPORT -= PostManager_ADD_REPORT;
            }

            if (_clanHelpManager != null)
            {
                _clanHelpManager.USER_HELP -= ClanHELP;
            }

            _mapActiveMarchesManager.REMOVE -= MarchManagerREMOVE;
			_competitionManager.COMPETITION_CHECK_POINT -= CompetitionCheckPoint;

            // With the tick detached, messages still in the queue are not dispatched until a later
            // Loading binds it again.
            TICK -= HudNotificationManagerTICK;
		}

		#region LOCATION HANDLERS

		/// <summary>
		/// Looks up the finished building by object id; a building now at level 1 counts as newly
		/// built, while higher levels count as upgrades and carry the level.
		/// </summary>
		private void BuildingUpgradeFinish(int objID)
		{
			if (_locationBuildingManager == null)
			{
				return;
			}

			LocationBuilding locationBuilding = _locationBuildingManager.Get(objID);
			if (locationBuilding == null)
			{
				return;
			}

			// Description holds the building's name key, not display text; the matching formatter
			// localizes it.
			if (locationBuilding.Level == 1)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.BldngConstructionCompleted,
					Description = locationBuilding.BuildingInfo.name
				});
			}
			else
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.BldngUpgradeCompleted,
					Description = locationBuilding.BuildingInfo.name,
					ItemInfo = new IdLevelCount { level = locationBuilding.Level }
				});
			}
		}

		/// <summary>
		/// Both building records must exist, or no message is created; names are passed as keys for
		/// the formatter.
		/// </summary>
		private void ChangeBuildingTypeFinish(int oldID, int newID)
		{
			if (_buildingRecordMap == null)
			{
				return;
			}

			BuildingRecord oldRecord = _buildingRecordMap.GetBuildingRecord(oldID);
			BuildingRecord newRecord = _buildingRecordMap.GetBuildingRecord(newID);
			if (oldRecord == null || newRecord == null)
			{
				return;
			}

			// BldngChTypeCompleted later replaces Title with a localized string and localizes only
			// Description.
			ShowMessage(new HudMessage
			{
				Type = NotificationType.BldngChTypeCompleted,
				Title = oldRecord.name,
				Description = newRecord.name
			});
		}

		/// <summary>
		/// This parameterless overload handles the competition event; the overload that takes a
		/// HudMessage is the formatter registered in the dictionary.
		/// </summary>
		private void CompetitionCheckPoint()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.CompetitionCheckPoint
			});
		}

		private void FinishTrain()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.UnitCreationCompleted
			});
		}

		private void FinistTreat()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.UnitHealCompleted
			});
		}

		/// <summary>
		/// Reports only that a removal took place; the removed units are not read.
		/// </summary>
		private void KilledUnitManagerCHANGE(ItemLevelCount[] removeUnits)
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.UnitResurrectionCompleted
			});
		}

		#endregion

		/// <summary>
		/// The same research event produces one of two notification types depending on isSkill; the
		/// level shown is read from _cardManager when the event arrives.
		/// </summary>
		private void CardManagerOnResearch(int id, bool isSkill)
		{
			CardRecord item = _cardRecordMap.GetItemById(id);
			if (item == null)
			{
				return;
			}

			NotificationType type = NotificationType.ResearchUpgrdCompleted;
			if (isSkill)
			{
				type = NotificationType.SkillUpgrdCompleted;
			}

			ShowMessage(new HudMessage
			{
				Type = type,
				ItemInfo = new IdLevelCount
				{
					level = _cardManager.GetLevelById(id)
				},
				Description = item.name,
			});
		}

		private void OnChangeHeroName()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.ChangeHeroNameSucсess,
			});
		}

		private void OnChangeUnitIdHero()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.ChangeAvatarSucсess,
			});
		}

		/// <summary>
		/// A used chest with contents becomes a ChestReward, whose formatter lists the chest's
		/// contents; any other used item becomes ItemUsed unless its action type is one of the
		/// excluded ones.
		/// </summary>
		private void ThingsManagerRemovedItem(IdLevelCount obj)
		{
			if (obj == null || _itemsMap == null || _thingsManager == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(obj.id, obj.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			// Chest detection compares the item's category string with "items_chests".
			bool isChest = _thingsManager.GetItemCategory(obj.id) == "items_chests";
			if (isChest && !itemByIdAndLevel.items.IsNullOrEmpty())
			{
				ShowMessage(new HudMessage
				{
					ItemInfo = obj,
					Type = NotificationType.ChestReward
				});
				return;
			}

			// Items with one of these five action types produce no notification when used; for
			// example, a ChangeHeroName item yields nothing here, and OnChangeHeroName reports the
			// rename separately.
			bool showsItemUsed = (itemByIdAndLevel.actionType != ItemActionType.ExpansionHeroEquipment && itemByIdAndLevel.actionType != ItemActionType.ChangeHeroName && itemByIdAndLevel.actionType != ItemActionType.ChangeHeroImage && itemByIdAndLevel.actionType != ItemActionType.PremiumTime) && itemByIdAndLevel.actionType != ItemActionType.MapChangeCoords;
			if (showsItemUsed)
			{
				ShowMessage(new HudMessage
				{
					ItemInfo = obj,
					Type = NotificationType.ItemUsed
				});
			}
		}

		/// <summary>
		/// The rewards are filled into the message here, because the RandomChestReward formatter
		/// sets only the title and icon; the chest argument is not read.
		/// </summary>
		private void GetRandomChestReward(ItemLevelCount chest, ItemLevelCount[] rewards)
		{
			if (rewards.IsNullOrEmpty())
			{
				return;
			}

			// The message is completed before ShowMessage, so the queued object already holds its
			// reward slots.
			HudMessage hudMessage = new HudMessage
			{
				Type = NotificationType.RandomChestReward
			};
			AddToChestMessageReward(hudMessage, rewards);
			ShowMessage(hudMessage);
		}

		private void ThingsManagerBoughtItem(IdLevelCount obj)
		{
			if (obj == null)
			{
				return;
			}

			ShowMessage(new HudMessage
			{
				ItemInfo = obj,
				Type = NotificationType.ItemBought
			});
		}

		/// <summary>
		/// Boosts that add a builder, research or hero slot, shields, and items with no record
		/// produce no notification; every other boost becomes BnsActivated.
		/// </summary>
		private void BoostActivated(IdLevel obj)
		{
			if (obj == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(obj.id, obj.level);
			// When the record is null, isSlotItem is false, and the null case is then caught by
			// the next check.
			bool isSlotItem = itemByIdAndLevel != null && (itemByIdAndLevel.actionType == ItemActionType.AdditionalBuilder || itemByIdAndLevel.actionType == ItemActionType.AdditionalResearch || itemByIdAndLevel.actionType == ItemActionType.AdditionalHero);
			if (isSlotItem)
			{
				return;
			}

			if (itemByIdAndLevel == null || itemByIdAndLevel.actionType == ItemActionType.Shield)
			{
				return;
			}

			ShowMessage(new HudMessage
			{
				ItemInfo = new IdLevelCount
				{
					id = obj.id,
					level = obj.level
				},
				Type = NotificationType.BnsActivated
			});
		}

		private void VIPManager_ACTIVATE()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.VipStatusActivated
			});
		}

		private void VIPManager_FINISH()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.VipStatusDeactivated
			});
		}

		private void OnChangeInventorySize()
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.InventoryExtended
			});
		}

		private void QuestCompleated(int id)
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.QuestCompleted
			});
		}

		/// <summary>
		/// Reward slots are built from the server's list before queuing; the QuestReward formatter
		/// only adds the title and icon.
		/// </summary>
		private void GetQuestReward(IdLevelCount[] data)
		{
			if (data.IsNullOrEmpty())
			{
				return;
			}

			HudMessage hudMessage = new HudMessage
			{
				Type = NotificationType.QuestReward
			};
			AddToQuestMessageReward(hudMessage, data);
			ShowMessage(hudMessage);
		}

		/// <summary>
		/// Guide rewards reuse the QuestReward type and formatter, and also show the guide's exp
		/// and rating; a guide with no items shows nothing.
		/// </summary>
		private void GuideClaimed(int id)
		{
			GuideRecord guideRecord = _guideRecordMap.Get(id);
			ItemLevelCount[] items = guideRecord.items;
			if (items.IsNullOrEmpty())
			{
				return;
			}

			HudMessage hudMessage = new HudMessage
			{
				Type = NotificationType.QuestReward
			};
			AddToGuideMessageReward(hudMessage, items, guideRecord.exp, guideRecord.rating);
			ShowMessage(hudMessage);
		}

		private void OnRuneInserted(int id, int level)
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.RuneEncrustSuccess,
				ItemInfo = new IdLevelCount
				{
					id = id,
					level = level
				}
			});
		}

		private void OnRuneExtracted(int id, int level)
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.RuneExtractSuccess,
				ItemInfo = new IdLevelCount
				{
					id = id,
					level = level
				}
			});
		}

		/// <summary>
		/// Only the item id is set, and the CraftCompleted formatter looks the item up by id alone,
		/// so the level stays at its default.
		/// </summary>
		private void CraftComplete(int id)
		{
			if (_heroInventoryManager == null)
			{
				return;
			}

			ShowMessage(new HudMessage
			{
				Type = NotificationType.CraftCompleted,
				ItemInfo = new IdLevelCount
				{
					id = id
				}
			});
		}

		/// <summary>
		/// Reads id and level from the hero inventory entry and reports it only when the slot in
		/// the active preset is occupied; a result of -1 shows nothing.
		/// </summary>
		private void OnEquipmentChange(int id, int slot)
		{
			if (_heroInventoryManager == null)
			{
				return;
			}

			IdLevelObjectId inventoryItem = _heroInventoryManager.GetInventoryItem(id);
			if (inventoryItem == null)
			{
				return;
			}

			int equipmentAtSlot = _heroInventoryManager.GetEquipmentAtSlot(slot, _heroManager.HeroInfo.activePreset);
			if (equipmentAtSlot != -1)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.ArtifactEquipped,
					ItemInfo = new IdLevelCount
					{
						id = inventoryItem.id,
						level = inventoryItem.level
					}
				});
			}
		}

		private void PurchaseProcessed(PurchaseStatus status)
		{
			if (status != PurchaseStatus.Success)
			{
				return;
			}
		}

		/// <summary>
		/// Kicks, demotions and promotions are reported only when they concern this player; a join
		/// request is reported for any user, and any other rotation type shows nothing.
		/// </summary>
		private void ClanManagerRotation(ClanRotationMessageSummary message)
		{
			if (message == null)
			{
				return;
			}

			// Each branch returns whether or not a message was shown, so at most one notice is
			// produced per rotation message.
			if (message.type == Types.ClanRotationType.KICK_BY_USER || message.type == Types.ClanRotationType.KICK_BY_SYSTEM)
			{
				if (message.userInfo != null && message.userInfo.id == _playerInfo.UserId)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.PlayerExpelledFromClan,
					});
				}
				return;
			}

			if (message.type == Types.ClanRotationType.DEMOTE_BY_USER || message.type == Types.ClanRotationType.DEMOTE_BY_SYSTEM)
			{
				if (message.userInfo != null && _playerInfo != null && message.userInfo.id == _playerInfo.UserId)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.PlayerDemotedInClan
					});
				}
				return;
			}

			if (message.type == Types.ClanRotationType.PROMOTE_BY_USER || message.type == Types.ClanRotationType.PROMOTE_TO_LEADER)
			{
				if (message.userInfo != null && _playerInfo != null && message.userInfo.id == _playerInfo.UserId)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.PlayerPromotedInClan
					});
				}
				return;
			}

			if (message.type == Types.ClanRotationType.JOIN_REQUEST)
			{
				if (message.userInfo != null)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.ClanInvitationConfirmed
					});
				}
				return;
			}
		}

		/// <summary>
		/// A clan id of 0 means the player has no clan; for example, 0 gives PlayerLeftClan and 42
		/// gives NewPlayerJoinedClan.
		/// </summary>
		private void CLAN_ID(int id)
		{
			NotificationType type = (id == 0) ? NotificationType.PlayerLeftClan : NotificationType.NewPlayerJoinedClan;

			ShowMessage(new HudMessage
			{
				Type = type
			});
		}

		/// <summary>
		/// A march coming to attack the player takes priority; otherwise the player's own resource
		/// march counts as a sent trade galley.
		/// </summary>
		private void MarchManagerADD(int id)
		{
			MapMarch march = _marchManager.Get(id);
			if (march != null && march.IsMarhToAttackSelf)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.YouWillBeAttacked
				});
				return;
			}

			if (march != null && march.IsSelf && march.Type == MarchType.Resources)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.TradeGalleySent
				});
				return;
			}
		}

		/// <summary>
		/// Reports the player's Deposit, Fight or Assault march when it changes from Hike to
		/// Standing, once per march id, through _marchSet.
		/// </summary>
		private void MarchManagerUPDATE(int id)
		{
			if (_marchManager == null)
			{
				return;
			}

			MapMarch march = _marchManager.Get(id);
			if (march != null && !_marchSet.Contains(id) && march.IsSelf && march.Status == MarchStatus.Standing && march.PreviousStatus == MarchStatus.Hike)
			{
				if (march.Type == MarchType.Deposit || march.Type == MarchType.Fight || march.Type == MarchType.Assault)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.YourArmyOnPosition
					});
					// Marks the march as announced, so later UPDATE events that still see the same
					// statuses do not repeat the notice.
					_marchSet.Add(id);
				}
			}
		}

		/// <summary>
		/// The removal event comes from _mapActiveMarchesManager, but the march is looked up in the
		/// user march manager, so the march must still be found there for any notice.
		/// </summary>
		private void MarchManagerREMOVE(int id)
		{
			if (_marchManager == null)
			{
				return;
			}

			MapMarch march = _marchManager.Get(id);
			if (march == null)
			{
				return;
			}

			// An own march removed while going back counts as returned, and its id is freed so a
			// later march with the same id can be announced again.
			if (march.IsSelf && march.Status == MarchStatus.GoBack)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.YourArmyBack
				});
				_marchSet.Remove(id);
				return;
			}

			// A resource march whose target is this player counts as an arrived galley.
			if (march.TargetId.Equals(_playerInfo.UserId) && march.Type == MarchType.Resources)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.TradeGalleyArrived
				});
				return;
			}
		}

		/// <summary>
		/// Merges returned goods that share id and level, summing their counts; for example, [A1
		/// x2, B1 x1, A1 x3] becomes [A1 x5, B1 x1]. Then it shows up to three lines of name, level
		/// and count.
		/// </summary>
		private void CraftLogicCANCEL(List<IdLevelCount> goods)
		{
			if (goods.IsNullOrEmpty())
			{
				return;
			}

			HudMessage hudMessage = new HudMessage
			{
				Type = NotificationType.CraftCanceled
			};

			List<IdLevelCount> list = new List<IdLevelCount>();

			// Reset for each item; it records whether the item was added into an entry already in
			// the list.
			bool merged = false;
			foreach (IdLevelCount item in goods)
			{
				if (item == null)
				{
					continue;
				}

				merged = false;
				foreach (var listed in list)
				{
					if (listed == null)
					{
						continue;
					}

					// The reference check stops an item from matching itself if the same object
					// appears twice in goods.
					if (item != listed && item.id == listed.id && item.level == listed.level)
					{
						merged = true;
						// The list holds the caller's own objects, so the sum is written into the
						// first occurrence inside goods.
						listed.count += item.count;
					}
				}

				if (!merged)
				{
					list.Add(item);
				}
			}

			// Null slots can remain if a record lookup fails, because the array is sized before
			// the lookups.
			int slotCount = (list.Count > _maxCraftRewardLenghth) ? _maxCraftRewardLenghth : list.Count;
			hudMessage.Resources = new ResourceItem[slotCount];
			for (int i = 0; i < slotCount; i++)
			{
				if (list[i] == null)
				{
					continue;
				}

				ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(list[i].id, list[i].level);
				if (itemByIdAndLevel == null)
				{
					continue;
				}

				// Only Name is set, in the form "name level xcount"; these entries have no icon.
				hudMessage.Resources[i] = new ResourceItem()
				{
					Name = string.Format("{0} {1} x{2}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level), list[i].count)
				};
			}

			ShowMessage(hudMessage);
		}

		/// <summary>
		/// Messages sent by the player are not reported back to them.
		/// </summary>
		private void PostManager_ADD_MESSAGE(DialogueMessage obj)
		{
			if (obj.from != _playerInfo.UserId)
			{
				ShowMessage(new HudMessage {
					Type = NotificationType.MessageRecieved
				});
			}
		}

		/// <summary>
		/// Every new dialogue is reported, with no check of who started it.
		/// </summary>
		private void PostManager_ADD_DIALOG(Dialogue obj)
		{
			ShowMessage(new HudMessage
			{
				Type = NotificationType.MessageRecieved
			});
		}

		/// <summary>
		/// Maps report types to notices: defence won or lost, scouting succeeded or failed,
		/// reinforcements arrived; any state other than Successfull counts as a failure, and other
		/// report types show nothing.
		/// </summary>
		private void PostManager_ADD_REPORT(MapActionReportSummary report)
		{
			if (report == null)
			{
				return;
			}

			if (report.type == ReportType.Defense)
			{
				if (report.state == ReportStateType.Successfull)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.YouWonDefence
					});
				}
				else
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.YouLostDefence
					});
				}
				return;
			}
			else if (report.type == ReportType.ScoutAttack)
			{
				if (report.state == ReportStateType.Successfull)
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.SpyingSuccesful
					});
				}
				else
				{
					ShowMessage(new HudMessage
					{
						Type = NotificationType.SpyingUnSuccesful
					});
				}
				return;
			}
			else if (report.type == ReportType.ReinforcementArrived)
			{
				ShowMessage(new HudMessage
				{
					Type = NotificationType.YourRecivedTroops
				});
			}
		}

		/// <summary>
		/// Reported only when the current player is the helper; the number of requests helped goes
		/// into ItemInfo.count, which ClanMembersHelp uses to scale the points.
		/// </summary>
		private void ClanHELP(ClanUserHelpedSummary data)
		{
			if (data == null || data.helperId != _playerInfo.UserId)
			{
				return;
			}

			ShowMessage(new HudMessage {
				Type = NotificationType.ClanMembersHelp,
				ItemInfo = new IdLevelCount{
					count = data.helpedRequestCount
				}
			});
		}

		private void ClanManager_SHOP_PURCHASE(ClanShopPurchaseSummary data)
		{
			if (data == null || data.item == null || data.userId != _playerInfo.UserId)
			{
				return;
			}

			// ClanBuy means buying into the clan shop; any other action is treated as buying from
			// it.
			NotificationType type = (data.action == GameActionType.ClanBuy) ? NotificationType.YouBoughtItemToClanShop : NotificationType.YouBoughtItemInClanShop;

			ShowMessage(new HudMessage {
				Type = type,
				ItemInfo = new IdLevelCount{
					id = data.item.id,
					level = data.item.level,
					count = data.item.count
				}
			});
		}
		#endregion

		/// <summary>
		/// Completes the message in place using the formatter registered for its type; a type with
		/// no entry, or a null entry, leaves the message as its handler built it.
		/// </summary>
		private void MessageGenerator(HudMessage message)
		{
			if (!message)
			{
				return;
			}

			// The dictionary is built lazily on first use, because its entries bind this
			// instance's methods.
			if (_messageDictionary == null)
			{
				InitializeDictionary();
			}
			if (_messageDictionary.ContainsKey(message.Type))
			{
				Action<HudMessage> action = _messageDictionary[message.Type];
				if (action != null)
				{
					action(message);
				}
			}
		}

		/// <summary>
		/// The guard makes repeated calls harmless; a formatter that is not added here is never
		/// called.
		/// </summary>
		private void InitializeDictionary()
		{
			if (_messageDictionary != null)
			{
				return;
			}

			// Keys must be unique, or the collection initializer throws when the dictionary is
			// built; the CompetitionCheckPoint entry binds the overload that takes a HudMessage.
			_messageDictionary = new Dictionary<NotificationType, Action<HudMessage>>
			{
				{
					NotificationType.BldngConstructionCompleted,
					BldngConstructionCompleted
				},
				{
					NotificationType.BldngUpgradeCompleted,
					BldngUpgradeCompleted
				},
				{
					NotificationType.BldngChTypeCompleted,
					BldngChTypeCompleted
				},
				{
					NotificationType.UnitCreationCompleted,
					UnitCreationCompleted
				},
				{
					NotificationType.UnitHealCompleted,
					UnitHealCompleted
				},
				{
					NotificationType.UnitResurrectionCompleted,
					UnitResurrectionCompleted
				},
				{
					NotificationType.ResearchUpgrdCompleted,
					ResearchUpgrdCompleted
				},
				{
					NotificationType.SkillUpgrdCompleted,
					SkillUpgrdCompleted
				},
				{
					NotificationType.ChangeHeroNameSucсess,
					ChangeHeroNameSuccess
				},
				{
					NotificationType.ChangeAvatarSucсess,
					ChangeAvatarSuccess
				},
				{
					NotificationType.ArtifactEquipped,
					ArtifactEquipped
				},
				{
					NotificationType.CraftCompleted,
					CraftCompleted
				},
				{
					NotificationType.CombineResult,
					CombineResult
				},
				{
					NotificationType.ArtifactBroke,
					ArtifactBroke
				},
				{
					NotificationType.CraftCanceled,
					CraftCanceled
				},
				{
					NotificationType.ItemUsed,
					ItemUsed
				},
				{
					NotificationType.ItemBought,
					ItemBought
				},
				{
					NotificationType.BnsActivated,
					BnsActivated
				},
				{
					NotificationType.ChestReward,
					ChestReward
				},
				{
					NotificationType.RandomChestReward,
					RandomChestReward
				},
				{
					NotificationType.VipStatusActivated,
					VipStatusActivated
				},
				{
					NotificationType.VipStatusDeactivated,
					VipStatusDeactivated
				},
				{
					NotificationType.InventoryExtended,
					InventoryExtended
				},
				{
					NotificationType.QuestCompleted,
					QuestCompleted
				},
				{
					NotificationType.QuestReward,
					QuestReward
				},
				{
					NotificationType.RuneEncrustSuccess,
					RuneEncrustSuccess
				},
				{
					NotificationType.RuneExtractSuccess,
					RuneExtractSuccess
				},
				{
					NotificationType.PlayerLeftClan,
					PlayerLeftClan
				},
				{
					NotificationType.PlayerExpelledFromClan,
					PlayerExpelledFromClan
				},
				{
					NotificationType.NewPlayerJoinedClan,
					NewPlayerJoinedClan
				},
				{
					NotificationType.ClanMembersHelp,
					ClanMembersHelp
				},
				{
					NotificationType.PlayerDemotedInClan,
					PlayerDemotedInClan
				},
				{
					NotificationType.PlayerPromotedInClan,
					PlayerPromotedInClan
				},
				{
					NotificationType.YouBoughtItemInClanShop,
					YouBoughtItemInClanShop
				},
				{
					NotificationType.YouBoughtItemToClanShop,
					YouBoughtItemToClanShop
				},
				{
					NotificationType.ClanInvitationConfirmed,
					ClanInvitationConfirmed
				},
				{
					NotificationType.YouWillBeAttacked,
					YouWillBeAttacked
				},
				{
					NotificationType.YourArmyOnPosition,
					YourArmyOnPosition
				},
				{
					NotificationType.YourArmyBack,
					YourArmyBack
				},
				{
					NotificationType.YouWonDefence,
					YouWonDefence
				},
				{
					NotificationType.YouLostDefence,
					YouLostDefence
				},
				{
					NotificationType.SpyingSuccesful,
					SpyingSuccesful
				},
				{
					NotificationType.SpyingUnSuccesful,
					SpyingUnSuccesful
				},
				{
					NotificationType.YourRecivedTroops,
					YourRecivedTroops
				},
				{
					NotificationType.TradeGalleySent,
					TradeGalleySent
				},
				{
					NotificationType.TradeGalleyArrived,
					TradeGalleyArrived
				},
				{
					NotificationType.RewardAfterMonsterHit,
					RewardAfterMonsterHit
				},
				{
					NotificationType.CityMovement,
					CityMovement
				},
				{
					NotificationType.MessageRecieved,
					MessageRecieved
				},
				{
					NotificationType.CompetitionCheckPoint,
					CompetitionCheckPoint
				}
			};
		}

		/// <summary>
		/// Sets a localized title, the white-coloured localized item name and a shop icon; if the
		/// item record is missing, the message stays blank.
		/// </summary>
		private void ItemUsed(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _itemsMap == null || _localizationManager == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_20");
			message.Description = GetColoredLocolizedText(itemByIdAndLevel.name);
			message.Icon = _spriteManager.GetSprite("event_shop");
		}

		private void ItemBought(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _itemsMap == null || _localizationManager == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_22");
			message.Description = GetColoredLocolizedText(itemByIdAndLevel.name);
			message.Icon = _spriteManager.GetSprite("event_shop");
		}

		/// <summary>
		/// The description shows the name of the first buff linked to this item id and level, not
		/// the item's own name; with no buff, nothing is filled in.
		/// </summary>
		private void BnsActivated(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _buffRecordMap == null || _localizationManager == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			BuffRecord[] buffs = _buffRecordMap.GetBuffs(GameObjectType.Item, message.ItemInfo.id, message.ItemInfo.level);
			if (buffs == null)
			{
				return;
			}

			// FirstOrDefault returns null for an empty array, which is caught just below.
			BuffRecord buffRecord = buffs.FirstOrDefault();
			if (buffRecord == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_20");
			message.Description = GetColoredLocolizedText(buffRecord.name);
			message.Icon = _spriteManager.GetSprite("event_treatment_resurrection");
		}

		/// <summary>
		/// Resources are filled from the used chest's contents here, at formatting time.
		/// </summary>
		private void ChestReward(HudMessage message)
		{
			if (!message)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_11");
			AddToChestMessageReward(message);
			message.Icon = _spriteManager.GetSprite("event_carrying_capacity");
		}

		/// <summary>
		/// Reward slots were already filled in by GetRandomChestReward, so only the title and icon
		/// are set here.
		/// </summary>
		private void RandomChestReward(HudMessage message)
		{
			if (!message)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_11");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void VipStatusActivated(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_14");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void VipStatusDeactivated(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_32");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void InventoryExtended(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_09");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void QuestCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_39");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Shared by quest rewards and claimed guides; their reward slots come from the handlers
		/// that built the message.
		/// </summary>
		private void QuestReward(HudMessage message)
		{
			if (!message || _localizationManager == null || _spriteManager == null || _itemsMap == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_11");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Description arrives as the building name key and is replaced by its white-coloured
		/// localized text.
		/// </summary>
		private void BldngConstructionCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_43");
			message.Description = GetColoredLocolizedText(message.Description);
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Builds "name level word"; for example, a building name key, level 5 and the localized
		/// word for level give the coloured name, a white "5", and then that word.
		/// </summary>
		private void BldngUpgradeCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null || message.ItemInfo == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_48");
			message.Description = string.Format("{0} {1} {2}", GetColoredLocolizedText(message.Description), GetColoredText(message.ItemInfo.level.ToString()), _localizationManager.Get("level"));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Only Description is localized here; the old name placed in Title is replaced.
		/// </summary>
		private void BldngChTypeCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_45");
			message.Description = GetColoredLocolizedText(message.Description);
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void UnitCreationCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_46");
			message.Icon = _spriteManager.GetSprite("event_create_unit");
		}

		private void UnitHealCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_40");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void UnitResurrectionCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_16");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Same layout as the building upgrade, but the trailing word comes from the UIText.Lvl
		/// key.
		/// </summary>
		private void ResearchUpgrdCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null || message.ItemInfo == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_35");
			message.Description = string.Format("{0} {1} {2}", GetColoredLocolizedText(message.Description), GetColoredText(message.ItemInfo.level.ToString()), _localizationManager.Get(UIText.Lvl));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void SkillUpgrdCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null || message.ItemInfo == null)
			{
				return;
			}

			message.Title = string.Format("{0}", _localizationManager.Get("notif_36"));
			message.Description = string.Format("{0} {1} {2}", GetColoredLocolizedText(message.Description), GetColoredText(message.ItemInfo.level.ToString()), _localizationManager.Get(UIText.Lvl));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void ChangeHeroNameSuccess(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_37");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void ChangeAvatarSuccess(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_01");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// The description shows the rune name with a level coloured by
		/// _colorLevelItemConfigurator.
		/// </summary>
		private void RuneEncrustSuccess(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _localizationManager == null || _itemsMap == null || _colorLevelItemConfigurator == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_19");
			message.Description = string.Format("{0} {1}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void RuneExtractSuccess(HudMessage message)
		{
			if (!message || _localizationManager == null || message.ItemInfo == null || _colorLevelItemConfigurator == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}
			message.Title = _localizationManager.Get("notif_18");
			message.Description = string.Format("{0} {1}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void CombineResult(HudMessage message)
		{
			if (!message || _localizationManager == null || _itemsMap == null || message.ItemInfo == null || _colorLevelItemConfigurator == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_03");
			message.Description = string.Format("{0} {1}", GetColoredLocolizedText(itemByIdAndLevel.name), _colorLevelItemConfigurator.GetColoredLevel(itemByIdAndLevel.level));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Looks the item up by id alone and shows only its name, with no level.
		/// </summary>
		private void CraftCompleted(HudMessage message)
		{
			if (!message || _localizationManager == null || _itemsMap == null || message.ItemInfo == null || _colorLevelItemConfigurator == null || _levelManager == null)
			{
				return;
			}

			ItemRecord itemById = _itemsMap.GetItemById(message.ItemInfo.id);
			if (itemById == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_30");
			message.Description = GetColoredLocolizedText(itemById.name);
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// The record is found by id only, so the coloured level comes from the message's ItemInfo
		/// instead.
		/// </summary>
		private void ArtifactEquipped(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _localizationManager == null || _itemsMap == null || _colorLevelItemConfigurator == null)
			{
				return;
			}

			ItemRecord itemById = _itemsMap.GetItemById(message.ItemInfo.id);
			if (itemById == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_23");
			message.Description = string.Format("{0} {1}", GetColoredLocolizedText(itemById.name), _colorLevelItemConfigurator.GetColoredLevel(message.ItemInfo.level));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void DonateSuccessful(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = string.Format("{0}", _localizationManager.Get("notif_11"));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void PlayerLeftClan(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_34");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void PlayerExpelledFromClan(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_05");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void NewPlayerJoinedClan(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_02");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Converts helped requests into reward slots: the numeric value of the
		/// "clan_help_points_reward" designation is multiplied by the help count; for example, a
		/// value of "10" with a count of 3 gives 30 loyalty points and 30 clan points.
		/// </summary>
		private void ClanMembersHelp(HudMessage message)
		{
			if (!message || _localizationManager == null || _designationsRecordMap == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_11");

			DesignationsRecord designationsRecord = _designationsRecordMap.GetDesignationById("clan_help_points_reward");
			int points;
			// If the value does not parse as an integer, no reward slots are added, but the icon
			// is still set below.
			if (int.TryParse(designationsRecord.value, out points))
			{
				// A missing ItemInfo or a count below 1 counts as a single help.
				points *= (message.ItemInfo == null) ? 1 : Mathf.Max(1, message.ItemInfo.count);

				ItemRecord loyaltyPointsItem = _itemsMap.GetByTypes(ItemTypes.LoyaltyPoints).FirstOrDefault();
				ItemRecord clanPointsItem = _itemsMap.GetByTypes(ItemTypes.ClanPoints).FirstOrDefault();

				// If either point item type has no record, the method returns before the icon is
				// set.
				if (loyaltyPointsItem == null || clanPointsItem == null)
				{
					return;
				}

				AddToQuestMessageReward(message, new IdLevelCount[]
				{
					new IdLevelCount { id = loyaltyPointsItem.id, count = points, level = loyaltyPointsItem.level },
					new IdLevelCount { id = clanPointsItem.id, count = points, level = clanPointsItem.level }
				});
			}

			// Reached after the points are added, or when parsing failed.
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void PlayerDemotedInClan(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_07");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void PlayerPromotedInClan(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_06");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// The description shows the white-coloured item name, an "x" and the bought count.
		/// </summary>
		private void YouBoughtItemInClanShop(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _localizationManager == null || _itemsMap == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_21");
			message.Description = string.Format("{0} <color=white>x</color>{1}", GetColoredLocolizedText(itemByIdAndLevel.name), GetColoredText(message.ItemInfo.count.ToString()));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YouBoughtItemToClanShop(HudMessage message)
		{
			if (!message || message.ItemInfo == null || _localizationManager == null || _itemsMap == null)
			{
				return;
			}

			ItemRecord itemByIdAndLevel = _itemsMap.GetItemByIdAndLevel(message.ItemInfo.id, message.ItemInfo.level);
			if (itemByIdAndLevel == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_17");
			message.Description = string.Format("{0} <color=white>x</color>{1}",GetColoredLocolizedText(itemByIdAndLevel.name), GetColoredText(message.ItemInfo.count.ToString()));
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void ClanInvitationConfirmed(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_38");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YouWillBeAttacked(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_15");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YourArmyOnPosition(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_13");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YourArmyBack(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_12");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YouWonDefence(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_31");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YouLostDefence(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_24");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void SpyingSuccesful(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_28");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void SpyingUnSuccesful(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_10");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void YourRecivedTroops(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_04");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void TradeGalleySent(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_47");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void TradeGalleyArrived(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_44");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void RewardAfterMonsterHit(HudMessage message)
		{

		}

		private void CityMovement(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_08");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		private void ArtifactBroke(HudMessage message)
		{

		}

		/// <summary>
		/// The merged material lines were already set by CraftLogicCANCEL; this only adds the title
		/// and icon.
		/// </summary>
		private void CraftCanceled(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_25");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// Used both for new dialogues and for new messages from other players.
		/// </summary>
		private void MessageRecieved(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_26");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}

		/// <summary>
		/// The formatter for the competition check point; it is chosen over the parameterless
		/// handler because the dictionary needs an Action&lt;HudMessage&gt;.
		/// </summary>
		private void CompetitionCheckPoint(HudMessage message)
		{
			if (!message || _localizationManager == null)
			{
				return;
			}

			message.Title = _localizationManager.Get("notif_49");
			message.Icon = _spriteManager.GetSprite("notif_arrow");
		}
	}
}
