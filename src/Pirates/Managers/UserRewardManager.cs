/*
 * Keeps the player's list of reward entries, mirrors it to local storage, tracks how many are
 * unread, and raises events as entries are added, removed or reset. The list comes either from the
 * server through AddRewards and AddNewReward or, when Initialize finds no network connection, from
 * the locally stored copy. Adding and removing entries save the list back under the same storage
 * key. The Unread setter raises OnChangeUnread on every assignment, so recounting after a change
 * is what notifies unread listeners. ApplyRewardById may credit resources locally before asking
 * the server to apply the reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locations;
using Managers;
using Net;
using Pirates.Records;
using Records.Initialization;
using Locations.Logics;
using UnityEngine;
using Injection;

namespace Pirates.Managers
{
    public class UserRewardManager : Manager
    {
        public event Action OnAdd
        {
            add { _onAdd.Add(value); }
            remove { _onAdd.Remove(value); }
        }

        public event Action<UserRewardSummary> OnAddNew
        {
            add { _onAddNew.Add(value); }
            remove { _onAddNew.Remove(value); }
        }
        public event Action<UserRewardSummary> OnRemove
        {
            add { _onRemove.Add(value); }
            remove { _onRemove.Remove(value); }
        }

        public event Action OnChangeUnread
        {
            add { _onChangeUnread.Add(value); }
            remove { _onChangeUnread.Remove(value); }
        }

        public event Action OnReset
        {
            add { _onReset.Add(value); }
            remove { _onReset.Remove(value); }
        }

        /// <summary>
        /// Replaces the whole list with a copy of the array and recounts unread entries before
        /// saving and raising OnAdd; a null array leaves the current state untouched.
        /// </summary>
        public void AddRewards(UserRewardSummary[] data)
        {
            if (data == null) return;
            _rewards = new List<UserRewardSummary>();
            foreach (var summary in data)
            {
                _rewards.Add(summary);
            }
            Unread = GetCountNew();
            SaveLocalData();
            _onAdd.Invoke();
        }

        /// <summary>
        /// Entries are unique by objectId: an incoming entry whose id is already present replaces
        /// the old one. OnAddNew fires before the unread count is recomputed, so its listeners
        /// still see the previous Unread value.
        /// </summary>
        public void AddNewReward(UserRewardSummary data)
        {
            if (data == null) return;
            if (_rewards == null)
            {
                _rewards = new List<UserRewardSummary>();
            }
            UserRewardSummary reward_with_same_id = GetById(data.objectId);
            if (reward_with_same_id != null)
            {
                _rewards.Remove(reward_with_same_id);
            }
            _rewards.Add(data);
            _onAddNew.Invoke(data);
            SaveLocalData();
            Unread = GetCountNew();
        }

        /// <summary>
        /// The handler stays subscribed until a cloud-open event arrives while the current location
        /// is the player's own.
        /// </summary>
        public void SetDeferredRewards(List<int> data)
        {
            _deferredRewards = data;
            _manager.OnCloudsOpen += OnLoadLocation;
        }

        public List<UserRewardSummary> Collection { get { return _rewards; } }

        public UserRewardSummary GetById(int id)
        {
            return _rewards.FirstOrDefault(item => item.objectId == id);
        }

        /// <summary>
        /// Counts entries whose viewed flag is false; with no list yet the count is zero.
        /// </summary>
        public int GetCountNew()
        {
            if (_rewards == null) return 0;
            return _rewards.Count(item => item.viewed == false);
        }

        /// <summary>
        /// Zero when there is no list or it is empty, otherwise the highest objectId.
        /// </summary>
        public int MaxId
        {
            get
            {
                if (_rewards == null || _rewards.Count <= 0) return 0;
                return _rewards.Max(item => item.objectId);
            }
        }
        public int Unread
        {
            get { return _unread; }
            set
            {
                _unread = value;
                _onChangeUnread.Invoke();
            }
        }

        /// <summary>
        /// Marks every entry viewed locally, tells the server, then zeroes Unread, which raises
        /// OnChangeUnread; the viewed flags are not saved to storage here.
        /// </summary>
        public void SetViewed()
        {
            _rewards.ForEach(item => item.viewed = true);
            _serverRequestManager.rewardsViewed();
            Unread = 0;
        }

        public void ApplyRewardById(int id)
        {
            UserRewardSummary reward = GetById(id);
            RewardRecord rewardRecord = _designData.RewardRecordMap.GetById(reward.rewardId);
            // Only resource-granting rewards with use type 0 are credited locally, and only while
            // the player is in their own location with a warehouse logic and a storage; other
            // rewards rely on the server call below alone.
            if (rewardRecord.type == (int)Types.BonusType.GetResources && rewardRecord.useType == 0)
            {
                ItemStorage itemStorage = _itemManager.GetStorage(_playerProfile.PlayerInfo.UserId);
                WarehouseLogic warehouseLogic = _locationModel.Current.IsSelf ? _locationModel.Current.Logics.Get<WarehouseLogic>() : null;
                if (warehouseLogic != null && itemStorage != null)
                {
                    float resourceCount = rewardRecord.param2;
                    int warehouseCapacity = warehouseLogic.GetTotalWarhouseCapacity(rewardRecord.param1);
                    // A capacity of zero skips the clamp. Otherwise the amount is cut to the free
                    // space: capacity 1000 with 900 stored limits a grant of 500 to 100. If the
                    // stored amount already exceeds capacity, free space is negative and nothing
                    // is credited.
                    if (warehouseCapacity != 0)
                    {
                        int currentResources = itemStorage.GetItemValue(rewardRecord.param1, 1);
                        int freeStorage = warehouseCapacity - currentResources;
                        if (resourceCount > freeStorage)
                        {
                            resourceCount = freeStorage;
                        }
                    }

                    if (resourceCount > 0)
                        itemStorage.IncreaseItemValue(rewardRecord.param1, (int)resourceCount, 1);
                }
            }
            // The server request is sent for every reward, whether or not anything was credited
            // locally.
            _serverRequestManager.applyReward(id);
        }

        public void RemoveRewardById(int id)
        {
            UserRewardSummary reward = _rewards.FirstOrDefault(item => item.objectId == id);
            if (reward != null)
            {
                _rewards.Remove(reward);
                SaveLocalData();
                _onRemove.Invoke(reward);
            }
        }

        /// <summary>
        /// The null list is also written under the rewards storage key, not only cleared in memory.
        /// </summary>
        public void ClearRewards()
        {
            _rewards = null;

            _storageDataManager.Set(Constants.StorageDataKeys.UserRewards, _rewards);
        }

        /// <summary>
        /// OnReset is raised after the other listener sets are emptied, and its own listeners are
        /// not removed here, so they outlive disposal.
        /// </summary>
        public override void Dispose()
        {
            _onAdd.RemoveAll();
            _onAddNew.RemoveAll();
            _onRemove.RemoveAll();
            _onChangeUnread.RemoveAll();
            if (_rewards != null)
            {
                _rewards.Clear();
                _rewards.Capacity = 0;
            }
            _deferredRewards = null;
            _onReset.Invoke();
        }

        private void SaveLocalData()
        {
            _storageDataManager.Set(Constants.StorageDataKeys.UserRewards, _rewards);
        }

        private void GetDataFromLocal()
        {
            _rewards = _storageDataManager.Get(Constants.StorageDataKeys.UserRewards, new List<UserRewardSummary>());
            Unread = GetCountNew();
            _onAdd.Invoke();
        }

        /// <summary>
        /// Without a connection the list is filled from local storage; when connected nothing loads
        /// here and the list stays null until AddRewards or AddNewReward runs.
        /// </summary>
        protected override void Initialize()
        {
            if (!_netConnection.Connected)
            {
                GetDataFromLocal();
            }
        }

        private void OnLoadLocation()
        {
            if (_locationModel.Current.IsSelf)
            {
                _manager.OnCloudsOpen -= OnLoadLocation;
                _deferredRewards = null;
            }
        }

        [Inject]
        private NetConnection _netConnection;
        [Inject]
        private LocationPreloaderManager_old _manager;
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private DesignData _designData;
        [Inject]
        private ItemManager _itemManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        public ServerRequestManager _serverRequestManager;
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private StorageDataManager _storageDataManager;

        private List<UserRewardSummary> _rewards;
        private List<int> _deferredRewards;
        private int _unread;

        private readonly OneListener _onAdd;
        private readonly OneListener<UserRewardSummary> _onAddNew;
        private readonly OneListener<UserRewardSummary> _onRemove;
        private readonly OneListener _onChangeUnread;
        private readonly OneListener _onReset;

        public UserRewardManager() : base()
        {
            _onAdd = new OneListener();
            _onAddNew = new OneListener<UserRewardSummary>();
            _onRemove = new OneListener<UserRewardSummary>();
            _onChangeUnread = new OneListener();
            _onReset = new OneListener();
        }
    }
}
