/*
 * Keeps the latest online campaign chapter list from the server and answers quest lookups over it.
 * GetFromServer first compares incoming chapters with the stored ones to raise a notification,
 * then stores them, raises the change event and checks the name-change quest. That check also runs
 * whenever the injected name-change manager reports new info. StartAction picks one quest and
 * hands it to a handler keyed by quest type.
 */
using Locations;
using System.Linq;
using Records;
using Net.Summary;
using Net.Summary.User;
using Net;
using System;
using Records.Initialization;
using Injection;
using System.Collections.Generic;
using Pirates;
using Pirates.Records;
using Locations.Components;
using Locations.Logics;

namespace Pirates.Managers
{
	public class OnlineCompanyManager : global::Managers.Manager
	{

		[Inject]
		private DesignData _designData;

		[Inject]
		private LocationModel _locationModel;

		[Inject]
		public ServerRequestManager _serverRequestManager;

		private ChapterSummary[] _collection;

		private readonly OneListener _onChange = new OneListener();

		private readonly OneListener<ChapterSummary[]> _onNotificationChange = new OneListener<ChapterSummary[]>();

		[Inject]
		private ChangeNameManager _changeNameManager;

		/// <summary>
		/// The handler is attached only when a name-change manager was injected, matching the null
		/// check in CheckChangeName.
		/// </summary>
		protected override void Initialize () {
			if (_changeNameManager != null) {
				_changeNameManager.UPDATE_INFO += ChangeNameInfoHandler;
			}
			_actionCollection.Clear();
		}

		public event System.Action OnChange{
			add{ _onChange.Add (value); }
			remove{ _onChange.Remove (value); }
		}

		public event System.Action<ChapterSummary[]> OnNotificationChange{
			add{ _onNotificationChange.Add (value); }
			remove{ _onNotificationChange.Remove (value); }
		}

		public void GetFromServer(ChapterSummary[] data){
			// Must run before _collection is replaced, because the comparison reads the previous
			// chapters.
			CheakMissionChange (data);
			_collection = data;
			_onChange.Invoke ();
			CheckChangeName();
		}

		public ChapterSummary GetChapterById(int id){
			return _collection != null? _collection.FirstOrDefault (item => item.id == id) : null;
		}

		public ChapterSummary[] Collection{
			get{ return _collection; }
		}

		/// <summary>
		/// Returns the completed flag of the first quest with this id across all chapters'
		/// missions, or false if none matches; HasQuest runs the same search.
		/// </summary>
		public bool IsCompleteQuest(int questId){
			for (int i = 0; i < _collection.Length; i++) {
				var mission = _collection [i].mission;

				if (mission == null)
					continue;

				var quests = mission.quests;

				if (quests == null)
					continue;

				for (int j = 0; j < quests.Length; j++) {
					if (quests [j].id == questId)
						return quests [j].completed;
				}
			}
			return false;
		}

		public bool HasQuest(int questId){
			for (int i = 0; i < _collection.Length; i++) {
				var mission = _collection [i].mission;

				if (mission == null)
					continue;

				var quests = mission.quests;

				if (quests == null)
					continue;

				for (int j = 0; j < quests.Length; j++) {
					if (quests [j].id == questId)
						return true;
				}
			}
			return false;
		}

		public void PickUpAward(int chapterId){
			_serverRequestManager.onlineCampaignGetRewads (chapterId);
		}

		private Dictionary<int, ICampainAction> _actionCollection = new Dictionary<int, ICampainAction>();

		/// <summary>
		/// Walks questSummary in order, skipping completed quests and remembering the record
		/// matching each one. With several summaries in the player's own location, a type 1 quest
		/// is passed over when its building (param2) is at level 0, and a type 2 quest when its
		/// building is upgradable; e.g. [completed, type 1 on a level-0 building, type 3] ends on
		/// the type 3 record.
		/// </summary>
		public void StartAction(QuestRecordOld[] questsRecord, QuestSummary[] questSummary){
			if (questsRecord == null || questSummary == null)
				return;

			QuestRecordOld currentQuestRecord = null;

			foreach (var activeQuestSummary in questSummary) {
				if (activeQuestSummary.completed)
					continue;

				var questRecordCollection = questsRecord.Where(x => x.id == activeQuestSummary.id).ToArray();
				if (questRecordCollection.Any()) {
					currentQuestRecord = questRecordCollection.First();
				}
				if(questSummary.Length > 1)
				{
					Location currentLocation = _locationModel.Current;

					if (currentQuestRecord != null && currentLocation.IsSelf) 
					{
						if (currentQuestRecord.type == 1) 
						{
							var logic = currentLocation.Logics.Get<LocationUpgradeLogic>();

							if (logic.GetCollection().Any(x => x.LocationBuilding.BuildingId == currentQuestRecord.param2 && x.LocationBuilding.Level == 0))
								continue;
						}

						if (currentQuestRecord.type == 2) 
						{
							var logic = currentLocation.Logics.Get<LocationUpgradeLogic>();

							var upgradableLocation = logic.GetCollection();

							if (upgradableLocation != null && upgradableLocation.Any(x => x.LocationBuilding.BuildingId == currentQuestRecord.param2))
								continue;
						}
					}
				}
				// Stops at the first quest not skipped; if every quest is skipped, the last
				// matched record stays selected.
				break;
			}



			if (currentQuestRecord == null)
				return;

			ICampainAction action;

			// Quest types with no registered handler do nothing.
			if (_actionCollection.TryGetValue(currentQuestRecord.type, out action)) {
				action.DoAction(currentQuestRecord.id, currentQuestRecord.param1, currentQuestRecord.param2);
			}
		}

		/// <summary>
		/// Counts chapters not marked completed; 0 when there is no data or the list is empty.
		/// </summary>
		public int ActiveMissionCount{
			get{ 
				if (_collection != null && _collection.Any ()) {
					var ret = 0;

					foreach (var chapter in _collection) {
						if (!chapter.completed)
							ret++;
					}
						
					return ret;
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Stores and announces the whole new list when there was none before, or when any incoming
		/// chapter with a mission is new or differs from its stored match in mission id,
		/// MissionComplete or completed. Stored chapters without a mission are not compared, and
		/// chapters missing from the new list trigger nothing.
		/// </summary>
		private void CheakMissionChange(ChapterSummary[] newMissionData){
			if (newMissionData == null)
				return;
			if (_collection == null) {
				_collection = newMissionData;
				_onNotificationChange.Invoke (newMissionData);
				return;
			}

			foreach(var info in newMissionData)
			{
				if(info != null && info.mission != null)
				{
					var data = _collection.FirstOrDefault(x=>x.id == info.id);
					
					if(data == null || data.mission != null && (data.mission.id != info.mission.id || data.mission.MissionComplete != info.mission.MissionComplete || data.completed != info.completed))
					{
						_collection = newMissionData;
						_onNotificationChange.Invoke(newMissionData);
						return;
					}
				}
			}
		}

		/// <summary>
		/// The name-change quest is the first id design data lists for type 0; when the player has
		/// it, can no longer rename and has not completed it, the server is asked to complete it.
		/// </summary>
		private void CheckChangeName(){
			if (_changeNameManager == null || !_changeNameManager.IsReady || _collection == null) {
				return;
			}
			var nameChangedQuests = _designData.OnlineCompanyRecordMap.GetQuestIdByType(0);
			if (nameChangedQuests.Length == 0) {
				return;
			}
			int nameChangeQuestId = nameChangedQuests [0];
			if (HasQuest (nameChangeQuestId) && !_changeNameManager.CanChange && !IsCompleteQuest (nameChangeQuestId)) {
				_serverRequestManager.onlineCampaignCompleteQuestWithoutParams (nameChangeQuestId);
			}
		}

		private void ChangeNameInfoHandler (ChangeNameInfoSummary data)
		{
			CheckChangeName ();
		}

		/// <summary>
		/// Afterwards GetChapterById returns null and ActiveMissionCount returns 0.
		/// </summary>
		public override void Dispose ()
		{
			_collection = null;
		}

	}
}
