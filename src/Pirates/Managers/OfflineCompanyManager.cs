/*
 * Tracks offline campaign missions: the best star count for each mission, plus the completed runs
 * not yet sent to the server. Both lists are kept in local storage, and are loaded from storage at
 * startup when there is no connection. Each authorization either uploads the pending completions
 * or asks the server for the mission list. The caller builds up the current mission's values with
 * SetCurrentMissionValues, then finishes it with SetCompletedMissionInfo(stars).
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Injection;
using Managers;
using Net;
using UnityEngine;

namespace Pirates.Managers
{
	public class OfflineCompanyManager : Manager
	{
		[Inject] private NetConnection _netConnection;
		[Inject] private PlayerProfile _playerProfile;
		[Inject] private ServerRequestManager _serverRequestManager;
		[Inject] private StorageDataManager _storageDataManager;

		private List<MissionSummary> _collection;
		/// <summary>
		/// Completions waiting to be uploaded. ReceiveFromServer and ClearMissionsProgress reset
		/// this list.
		/// </summary>
		private List<CompletedMission> _completedMissions;
		private CompletedMission _currentMission;

		private readonly OneListener _onGetData = new OneListener();
		private readonly OneListener<int, int> _onChange = new OneListener<int, int>();

		public event Action OnGetData
		{
			add { _onGetData.Add(value); }
			remove { _onGetData.Remove(value); }
		}
		public event Action<int, int> OnChange
		{
			add { _onChange.Add(value); }
			remove { _onChange.Remove(value); }
		}

		protected override void Initialize()
		{
			_playerProfile.Authorized += SendMissionsToServer;
			if (!_netConnection.Connected)
				GetDataFromLocal();
		}

		public List<MissionSummary> Collection
		{
			get { return _collection; }
		}
		public void ReceiveFromServer(MissionSummary[] data)
		{
			if(data == null)
				return;

			// Replaces the local list and empties the pending completions, so a later
			// SendMissionsToServer asks for the list instead of re-sending old runs.
			_collection = data.ToList();
			_completedMissions = new List<CompletedMission>();
			SaveLocalData();
			_onGetData.Invoke();
		}

		public MissionSummary GetById(int id)
		{
			if (_collection == null)
				return null;
			foreach (var m in _collection)
			{
				if (m.id == id)
					return m;
			}
			return null;
		}

		/// <summary>
		/// A different id starts a fresh record. Stars are overwritten only by positive values,
		/// while crystals add up. Example: (5, 0, 10) then (5, 0, 20) gives 30 crystals spent on
		/// mission 5.
		/// </summary>
		public void SetCurrentMissionValues(int id, int stars = 0, int cristals = 0)
		{
			if(_currentMission == null || _currentMission.id != id)
				_currentMission = new CompletedMission();
			_currentMission.id = id;
			if (stars > 0)
				_currentMission.stars = stars;
			if (cristals > 0)
				_currentMission.cristalsSpent += cristals;
		}

		private void SetCompletedMissionInfo(int id, int stars, int cristals)
		{
			CreateCompleteMission(id, stars, cristals);
			_currentMission = null;
			MissionSummary mission = GetById(id);
			// Keeps the best result. Example: stored 2 stars and a new run with 1 leaves 2, and
			// OnChange reports 2.
			if (mission != null)
				mission.stars = mission.stars < stars ? stars : mission.stars;
			else
			{
				mission = new MissionSummary();
				mission.id = id;
				mission.stars = stars;

				if (_collection == null)
					_collection = new List<MissionSummary>();
				_collection.Add(mission);
			}
			// When offline, the completion stays in the pending list until the next authorization
			// uploads it.
			if (_netConnection.Connected)
				SendMissionsToServer();

			SaveLocalData();
			_onChange.Invoke(id, mission.stars);
		}
		public void SetCompletedMissionInfo(int stars)
		{
			// Does nothing unless SetCurrentMissionValues was called first.
			if(_currentMission == null)
				return;
			_currentMission.stars = stars;
			SetCompletedMissionInfo(_currentMission.id, _currentMission.stars, _currentMission.cristalsSpent);
		}

		public int UserStars
		{
			get
			{
				// Sum of the best stars across all known missions. It is 0 when there is no list.
				int returnStars = 0;
				if (_collection != null)
				{
					foreach (var mission in _collection)
						returnStars += mission.stars;
				}
				return returnStars;
			}
		}

		public CompletedMission CurrentMission { get { return _currentMission; } }

		public void SendMissionsToServer()
		{
			if (_completedMissions != null && _completedMissions.Count > 0)
				_serverRequestManager.updateSingleMissions(_completedMissions.ToArray());
			else
				_serverRequestManager.getSingleMissions();
		}

		public void ClearMissionsProgress()
		{

			// The nulls are written to storage too, so the cleared state survives a restart.
			_completedMissions = null;
			_collection = null;
			_storageDataManager.Set(Constants.StorageDataKeys.OfflineCompany, _collection);
			_storageDataManager.Set(Constants.StorageDataKeys.OfflineCompletedMissions, _completedMissions);
		}

		public override void Dispose()
		{
			// Only clears memory. Storage is left unchanged.
			_completedMissions = null;
			_collection = null;
		}

		#region local data

		private void CreateCompleteMission(int id, int stars, int cristals)
		{
			// A run with no stars and no crystals spent is not recorded.
			if(stars == 0 && cristals == 0)
				return;

			if(_completedMissions == null)
				_completedMissions = new List<CompletedMission>();
			var missionInfo = new CompletedMission();
			missionInfo.id = id;
			missionInfo.stars = stars;
			missionInfo.cristalsSpent = cristals;
			// The serial number is the run's position in the pending list: 0, 1, 2 and so on.
			missionInfo.serialNumber = _completedMissions.Count;

			_completedMissions.Add(missionInfo);
		}

		private void SaveLocalData()
		{
			_storageDataManager.Set(Constants.StorageDataKeys.OfflineCompany, _collection);
			_storageDataManager.Set(Constants.StorageDataKeys.OfflineCompletedMissions, _completedMissions);
		}

		private void GetDataFromLocal()
		{
			// Falls back to empty lists when storage has nothing. Subscribers to OnGetData are
			// notified just as after a server load.
			_collection = _storageDataManager.Get(Constants.StorageDataKeys.OfflineCompany, new List<MissionSummary>());
			_completedMissions = _storageDataManager.Get(Constants.StorageDataKeys.OfflineCompletedMissions, new List<CompletedMission>());
			_currentMission = null;
			_onGetData.Invoke();
		}
		#endregion
	}
}
