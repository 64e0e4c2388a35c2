/*
 * Keeps a client-side list of timed quests built from server QuestsInfo, counts their timers down
 * against unscaled time, and sends start, reward and refresh requests to the server. Data arriving
 * through the QuestsInfo setter is parsed only after TryToInit has run once; that first call also
 * subscribes to the timer, so on each tick it checks for finished quests and for the end of the
 * quest list's lifetime. Quests fall into type groups 0 to 2, and SetActiveQuests keeps at most
 * one quest running per group. Listeners learn of changes through the CHANGE, start, completion,
 * reward and data-updated events.
 */
namespace Pirates.Managers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Common.Data;

	using Injection;

	using Locations.Logics;

	using Managers;
	using global::Managers;

	using Net;

	using Net.Summary;

	using Pirates.UI.WindowsData;

	using Records;
	using global::Records;
	using Records.Initialization;
	using global::Records.Initialization;
	using Records.VIP;

	using Types;
	using global::Types;

	using UI;

	using UnityEngine;

	using Utilities;
	using global::Utilities;
	using global::Utilities.ExtensionsMethods;

	public class QuestManager : Manager
	{
		[Inject] private QuestsMap _questsMap;
		[Inject] private global::Net.ServerRequest _serverRequest;
		[Inject] private TimeForActionsRecordMap _timeForActionsRecordMap;
		[Inject] private ITimer _timer;

		[Inject] private HeroManager _heroManager;
		[Inject] private ClanManagerOld _clanManagerOld;
		[Inject] private ItemManager _itemManager;
		[Inject] private VIPManager _vipManager;
		[Inject] private VIPRecordMap _vipRecordMap;
		[Inject] private ItemsMap _itemsMap;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private IWindowsManager _windowsManager;
		[Inject] private PlayerInfo _playerInfo;
		/// <summary>
		/// Quests currently offered. Parce rebuilds this list, and GetReward removes a quest once
		/// its reward is taken.
		/// </summary>
		private List<QuestItemData> _collection = new List<QuestItemData>();
		/// <summary>
		/// Snapshot of the last parsed list. GetItemData reads it to carry IsRewardsVisible over to
		/// a new item with the same id and level.
		/// </summary>
		private List<QuestItemData> _oldCollection = new List<QuestItemData>();
		/// <summary>
		/// Absolute unscaled time at which the quest list expires. Parce sets it to the server's
		/// remainingTime plus the current time, and it stays null until the first parse.
		/// </summary>
		private int? _questsRemainingTime;
		/// <summary>
		/// Makes UpdateQuestListHandler send getTimeQuests only once per expiry. It is cleared
		/// while time remains and whenever new QuestsInfo arrives.
		/// </summary>
		private bool _isUpdated;

		private bool _needToOpenQuestWindow;

		/// <summary>
		/// Set by TryToInit. Until then the QuestsInfo setter only stores the data and does not
		/// parse it.
		/// </summary>
		private bool _isInited;

		private QuestsInfo _questsInfo;

		#region events
		private readonly OneListener _onDataUpdated = new OneListener();
		private readonly OneListener<int> _onStart = new OneListener<int>();
		private readonly OneListener _onChange = new OneListener();
		private readonly OneListener<int> _onCompleated = new OneListener<int>();
		private readonly OneListener<IdLevelCount[]> _onGetReward = new OneListener<IdLevelCount[]>();

		public event Action OnDataUpdated
		{
			add { _onDataUpdated.Add(value); }
			remove { _onDataUpdated.Remove(value); }
		}

		public event Action<int> OnQuestStart
		{
			add { _onStart.Add(value); }
			remove { _onStart.Remove(value); }
		}

		public event Action CHANGE
		{
			add { _onChange.Add(value); }
			remove { _onChange.Remove(value); }
		}

		public event Action<int> QuestCompleated
		{
			add { _onCompleated.Add(value); }
			remove { _onCompleated.Remove(value); }
		}

		public event Action<IdLevelCount[]> GetQuestReward
		{
			add { _onGetReward.Add(value); }
			remove { _onGetReward.Remove(value); }
		}

		private void ChangeHandler()
		{
			_onChange.Invoke();
		}

		#endregion

		/// <summary>
		/// Counts quests whose RemainingTime is 0, meaning finished and waiting for their reward.
		/// Entries whose bool conversion is false are skipped.
		/// </summary>
		public int FinishedQuestQuantity
		{
			get
			{
				TryToInit();
				if (_collection.IsNullOrEmpty()) return 0;
				int count = 0;
				foreach (QuestItemData quest in _collection)
				{
					if (!quest || quest.RemainingTime != 0) continue;
					count++;
				}

				return count;
			}
		}

		/// <summary>
		/// Counts quests whose RemainingTime is -1, the value used for quests that have not been
		/// started.
		/// </summary>
		public int NotStartedQuestQuantity
		{
			get
			{
				TryToInit();
				if (_collection.IsNullOrEmpty()) return 0;
				int count = 0;
				foreach (QuestItemData quest in _collection)
				{
					if (!quest || quest.RemainingTime != -1) continue;
					count++;
				}

				return count;
			}
		}

		/// <summary>
		/// Returns the smallest positive time left among started quests. For example, quests with
		/// 30 and 10 seconds left give 10. If no started quest has time left, it falls back to the
		/// time until the list refreshes.
		/// </summary>
		public float QuestTopHudTimer
		{
			get
			{
				TryToInit();
				float time = -1f;

				foreach (QuestItemData item in _collection)
				{
					if (item == null || item.RemainingTime == -1) continue;
					float newTime = GetRemainingQuestTime(item.Id);
					if (newTime <= 0) continue;
					// -1 means no value has been taken yet, so the first positive time seeds the
					// minimum.
					if (newTime > 0 && time == -1) time = newTime;
					if (newTime < time) time = newTime;
				}

				if (time == -1) return UpdateQuestsRemainingTime;

				return time;
			}
		}

		/// <summary>
		/// Seconds until the quest list expires, which turns negative once that moment has passed.
		/// It is 0 before any parse.
		/// </summary>
		public float UpdateQuestsRemainingTime
		{
			get
			{
				TryToInit();
				return _questsRemainingTime == null
						? 0
						: _questsRemainingTime.Value - UnscaladeTime;
			}
		}

		public QuestsInfo QuestsInfo
		{
			// Stores the data and parses it straight away only after initialisation. Before that,
			// TryToInit parses it on first use.
			set
			{
				_questsInfo = value;

				if (!_isInited) return;

				Parce(_questsInfo);

				if (_needToOpenQuestWindow)
				{
					if (_windowsManager != null)
						_windowsManager.Open(WindowId.QUEST);
					_needToOpenQuestWindow = false;
				}

				// Clearing the flag lets a new refresh request go out when this list expires.
				_isUpdated = false;
			}
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the internal list.
		/// </summary>
		public QuestItemData[] Collection { get { return _collection.ToArray(); } }

		/// <summary>
		/// Unsubscribes the tick handler from both the injected timer and the base TICK event.
		/// </summary>
		public override void Dispose()
		{
			_timer.TICK -= TICK_Handler;
			base.Dispose();
			TICK -= TICK_Handler;
		}

		/// <summary>
		/// Moves the quest's client start time back by time seconds, so GetRemainingQuestTime drops
		/// by the same amount at once. For example, 600 seconds left with time 120 becomes 480.
		/// </summary>
		public void SpeedUpQuest(int questID, int time)
		{
			TryToInit();
			//Время идёт в секундах

			if (_collection != null && _collection.Count() == 0) return; 

			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == questID);

			if (items == null || items.Count() == 0) return;

			QuestItemData itemToAdd = items.FirstOrDefault();

			if (itemToAdd == null) return;
			itemToAdd.OnClientStartTime -= time;
			ChangeHandler();
		}

		/// <summary>
		/// Starts a quest only if no other quest of the same Type is running. When VIP
		/// auto-complete covers this quest type, the quest starts already finished (RemainingTime
		/// 0) and the completion event fires at once. Otherwise RemainingTime becomes
		/// MaxQuestValue, counted from now.
		/// </summary>
		public void StartQuest(int id)
		{

			TryToInit();

			if (_serverRequest == null) return;

			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == id);
			if (items == null || items.Count() == 0) return;
			QuestItemData item = items.FirstOrDefault();

			if (item == null) return;

			// Only one quest per type group may count down at a time.
			IEnumerable<QuestItemData> activeItems = _collection.Where(i => i != null && i != item && i.RemainingTime > 0 && i.Type == item.Type);

			if (activeItems != null && activeItems.Count() > 0) return;

			QuestRecordInitialize recordInitialize = _questsMap.GetById(item.Id);

			if (recordInitialize == null) return;

			bool complete = GetQuestCompleateResult(recordInitialize);
			item.RemainingTime = complete ? 0 : item.MaxQuestValue;
			item.IsActive = true;
			_serverRequest.timeQuestStart(item.Id);
			_onStart.Invoke(item.Id);

			if (item.RemainingTime == 0)
			{
				_onCompleated.Invoke(item.Id);
			}
			// Sets the moment from which GetRemainingQuestTime counts this quest's time down.
			item.OnClientStartTime = UnscaladeTime;
			SetActiveQuests();
			ChangeHandler();

		}

		/// <summary>
		/// Sends the reward request and applies each reward locally according to its item action
		/// type. It then raises GetQuestReward with what was granted and removes the quest. An
		/// unknown id still raises CHANGE.
		/// </summary>
		public void GetReward(int id)
		{

			TryToInit();

			if (_serverRequest == null) return;

			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == id);
			if (items == null || items.Count() == 0)
			{
				ChangeHandler();
				return;
			}
			QuestItemData item = items.FirstOrDefault();

			if (item == null)
			{
				ChangeHandler();
				return;
			}

			_serverRequest.timeQuestTakeRewards(item.Id);

			if (_itemManager != null && _itemManager.UserStorage != null && item.Rewards != null && item.Rewards.Length > 0)
			{
				// The array is sized to all rewards, but index advances only for rewards handled
				// below. Entries skipped by the bool check therefore stay at their default value
				// at the end of the array.
				IdLevelCount[] rewards = new IdLevelCount[item.Rewards.Length];
				int index = 0;
				foreach (QuestReward reward in item.Rewards)
				{
					if (!reward) continue;
					if (_itemsMap != null)
					{
						ItemRecord itembase = _itemsMap.GetItemByIdAndLevel(reward.id, reward.level);
						rewards[index] = new IdLevelCount
						{
							id = reward.id,
							level = reward.level
						};

						if (itembase != null)
						{
							// Hero experience is added directly. Icon and base-name rewards only
							// report param as their count, and all other items go into user
							// storage.
							if (itembase.actionType == ItemActionType.HeroExp)
							{
								_heroManager.Experience += itembase.param;
								rewards[index].count = itembase.param;
							}
							else if (itembase.actionType == ItemActionType.ChangeUserIcon)
							{
								rewards[index].count = itembase.param;
							}
							else if (itembase.actionType == ItemActionType.ChangeBaseName)
							{
								rewards[index].count = itembase.param;
							}
							else
							{
								// Prowess points are reported with their count but are not added
								// to storage here.
								if (reward.id != ItemId.ProwessPoints)
								{
									_itemManager.UserStorage.IncreaseItemValue(reward.id, reward.count, reward.level);
								}

								rewards[index].count = reward.count;
							}
						}
						index++;
					}
				}
				_onGetReward.Invoke(rewards);
			}

			// After removal, lookups for this id return -1 or null until the next parse brings it
			// back.
			_collection.Remove(item);
			ChangeHandler();
		}

		/// <summary>
		/// Marks a quest finished. The early return for RemainingTime 0 makes the completion event
		/// fire only once per quest, and SetActiveQuests then frees its type group.
		/// </summary>
		public void QuestTimeEnd(int id)
		{
			TryToInit();

			if (_collection.Count == 0) return;

			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == id);
			if (items == null || items.Count() == 0) return;
			QuestItemData item = items.FirstOrDefault();

			if (item == null) return;

			if (item.RemainingTime == 0) return;

			item.RemainingTime = 0;
			SetActiveQuests();
			ChangeHandler();
			_onCompleated.Invoke(item.Id);
		}

		/// <summary>
		/// Time left is RemainingTime minus the time elapsed since OnClientStartTime, clamped
		/// between MinQuestValue and RemainingTime. For example, 300 seconds started at 1000 and
		/// read at 1100 gives 200. Returns -1 when the id is not in the list.
		/// </summary>
		public float GetRemainingQuestTime(int id)
		{
			TryToInit();

			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == id);
			if (items == null || items.Count() == 0) return -1;
			QuestItemData item = items.FirstOrDefault();
			if (item == null) return -1;
			float time = item.RemainingTime - UnscaladeTime + item.OnClientStartTime;
			return Mathf.Clamp(time, item.MinQuestValue, item.RemainingTime);
		}

		public QuestItemData GetQuest(int id)
		{
			TryToInit();

			if (_collection == null || _collection.Count == 0) return null;
			IEnumerable<QuestItemData> items = _collection.Where(i => i != null && i.Id == id);
			if (items == null || items.Count() == 0) return null;
			return items.FirstOrDefault();
		}

		/// <summary>
		/// Runs only once. It parses any stored data, opens a pending quest window and subscribes
		/// to the timer. Most public members call it first, so the first of them used triggers the
		/// parse.
		/// </summary>
		private void TryToInit()
		{
			if (_isInited) return;

			_isInited = true;

			Parce(_questsInfo);

			if (_needToOpenQuestWindow)
			{
				if (_windowsManager != null)
					_windowsManager.Open(WindowId.QUEST);
				_needToOpenQuestWindow = false;
			}

			_timer.TICK += TICK_Handler;
		}

		private void TICK_Handler()
		{
			// Checks the list refresh first, then checks each quest's expiry.
			UpdateQuestListHandler();
			UpdateQuestsHandler();
		}

		/// <summary>
		/// Ends at most one quest per tick because of the break. Any other quests that ran out are
		/// handled on later ticks.
		/// </summary>
		private void UpdateQuestsHandler()
		{
			if (_collection.IsNullOrEmpty()) return;
			foreach (QuestItemData item in _collection)
			{
				if (item != null && item.RemainingTime > 0)
				{
					float time = GetRemainingQuestTime(item.Id);
					// -1 means the quest was not found.
					if (time < 0) continue;
					if (time == 0)
					{
						QuestTimeEnd(item.Id);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Once the list's expiry has passed, asks the server for a new list a single time.
		/// </summary>
		private void UpdateQuestListHandler()
		{
			if (_questsRemainingTime == null) return;
			if (UpdateQuestsRemainingTime > 0) _isUpdated = false;
			if (UpdateQuestsRemainingTime < 0 && !_isUpdated)
			{
				_serverRequest.getTimeQuests();
				_isUpdated = true;
			}
		}

		private void Parce(QuestsInfo rowData)
		{
			if (rowData == null)
			{

				return;
			}

			// True on the very first parse or when the previous list had expired. Only then does
			// OnDataUpdated fire.
			bool firstParce = _questsRemainingTime == null || UpdateQuestsRemainingTime < 0;
			// Turns the server's relative seconds into absolute unscaled time. For example, 3600
			// received at 500.7 gives 4100, because the cast truncates to 500.
			_questsRemainingTime = rowData.remainingTime + (int)UnscaladeTime;

			// With no quest array, only the expiry is updated and the old list is kept.
			if (rowData.quests == null)
			{
				return;
			}

			_collection.Clear();

			foreach (QuestRecord record in rowData.quests)
			{
				if (record == null) continue;
				QuestItemData item = GetItemData(record);
				if (!item) continue;
				_collection.Add(item);
			}

			// The snapshot is taken after the new items are built, so GetItemData above read the
			// previous list.
			_oldCollection.Clear();
			QuestItemData[] temp = new QuestItemData[_collection.Count];
			_collection.CopyTo(temp);
			_oldCollection = temp.ToList();

			SetActiveQuests();
			ChangeHandler();

			if (firstParce)
			{
				_onDataUpdated.Invoke();
			}

		}

		/// <summary>
		/// Builds the client item for one server record. It returns null for an unknown id, and
		/// also for a quest that has not been started when it is a VIP quest without active VIP or
		/// a clan quest without a clan. Parce drops these.
		/// </summary>
		private QuestItemData GetItemData(QuestRecord record)
		{
			if (record == null || !_questsMap || _vipManager == null || _playerInfo == null) return null;
			QuestRecordInitialize questindex = _questsMap.GetById(record.id);
			if (questindex == null) return null;
			if (!_vipManager.IsActive && questindex.type == TypeQuest.Vip && record.remainingTime == -1) return null;
			if (!_playerInfo.HasClan && questindex.type == TypeQuest.Clans && record.remainingTime == -1) return null;
			QuestItemData item = new QuestItemData();
			item.Id = questindex.id;
			item.IsComplete = record.remainingTime == 0;
			item.Level = record.level;
			item.Name = questindex.name;
			item.Description = questindex.description;
			item.QuestIcon = GetQuestIconName(record.level);
			item.RemainingTime = record.remainingTime;

			// Only running quests start their countdown from now, since the server value is
			// already the time remaining.
			if (item.RemainingTime > 0)
				item.OnClientStartTime = UnscaladeTime;

			item.MaxQuestValue = GetQuestTime(record.id, record.level);

			// Shifts the quest type enum down by one to the zero-based group index used by
			// SetActiveQuests and StartQuest.
			item.Type = (int)questindex.type - 1;
			item.IsActive = true;

			if (record.items != null && record.items.Length != 0)
			{
				item.Rewards = new QuestReward[record.items.Length];

				for (int i = 0; i < record.items.Length; i++)
				{
					item.Rewards[i] = new QuestReward();
					item.Rewards[i].id = record.items[i].id;
					item.Rewards[i].count = record.items[i].count;
					item.Rewards[i].type = (int)questindex.type - 1;
					item.Rewards[i].level = record.items[i].level;
				}
			}

			foreach (QuestItemData questItem in _oldCollection)
			{
				if (!questItem) continue;

				if (record.id == questItem.Id && record.level == questItem.Level)
				{
					item.IsRewardsVisible = questItem.IsRewardsVisible;
				}
			}
			if (_spriteManager != null) item.Icon = _spriteManager.GetSprite(questindex.image);

			return item;
		}

		/// <summary>
		/// Levels 1 to 6 map to icon names, and any other level gives null.
		/// </summary>
		private string GetQuestIconName(int level)
		{
			switch (level)
			{
				case 1:
					return "quest_type_simple_icon";
				case 2:
					return "quest_type_usual_icon";
				case 3:
					return "quest_type_unusual_icon";
				case 4:
					return "quest_type_rare_icon";
				case 5:
					return "quest_type_epic_icon";
				case 6:
					return "quest_type_legendary_icon";
			}
			return null;
		}

		/// <summary>
		/// Applies to each group 0 to 2. If any quest in the group is running, every quest in it,
		/// the running one included, gets IsActive false. Otherwise all of them get true.
		/// </summary>
		private void SetActiveQuests()
		{
			if (_collection == null || _collection.Count == 0) return;

			for (int i = 0; i < 3; i++)
			{
				IEnumerable<QuestItemData> questsTipe = _collection.Where(item => item != null && item.Type == i);

				if (questsTipe == null || questsTipe.Count() == 0) continue;

				bool activated = false;
				foreach (QuestItemData item in questsTipe)
				{
					if (item.RemainingTime > 0)
					{
						activated = true;
						break;
					}
				}

				foreach (QuestItemData item in questsTipe)
				{
					item.IsActive = !activated;
				}
			}
		}

		/// <summary>
		/// Returns -1 when there is no timer map or no matching time record.
		/// </summary>
		private int GetQuestTime(int id, int level)
		{
			if (_timeForActionsRecordMap == null) return -1;

			TimeForActionRecord record = _timeForActionsRecordMap.GetTimeForAction(id, level, GameObjectType.TimeQuest, GameActionType.Lifetime);

			if (record == null) return -1;
			return record.time;
		}

		/// <summary>
		/// With VIP active, reads the auto-complete level for the VIP type and level. A quest
		/// auto-completes when that level is at least its unshifted type value; for example, level
		/// 2 covers type values 1 and 2.
		/// </summary>
		private bool GetQuestCompleateResult(QuestRecordInitialize record)
		{
			if (_vipManager == null || _vipRecordMap == null || record == null || !_vipManager.IsActive) return false;

			int type = _vipRecordMap.GetAutoCompleteForLevel(_vipManager.VIPType, _vipManager.Level);

			return type >= (int)record.type;
		}
	}
}
