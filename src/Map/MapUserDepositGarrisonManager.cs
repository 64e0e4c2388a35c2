/*
 * Keeps one DepositResourceCollect per march id for the current player's marches that are Deposit
 * type and Standing. When the map march manager reports a new user map, it moves its ADD, UPDATE
 * and REMOVE subscriptions to the new user march manager and rebuilds the set from that manager's
 * marches. Later march events add, refresh or drop single entries, and each change is announced
 * through this class's own ADD, UPDATE or REMOVE with the march id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pirates.UI;
using Pirates.UI.Mediators;
using UnityEngine;

namespace Map
{
    public class MapUserDepositGarrisonManager : MVC.Initializations.IInitialize
    {
        [Injection.Inject]
        private MapManager _mapManager;
        [Injection.Inject]
        private MapMarchManager _mapMarchManager;
        [Injection.Inject]
        private PlayerInfo _playerInfo;
        [Injection.Inject]
        private Injection.IInject _inject;

        /// <summary>
        /// Null until the first USER_MAP_UPDATE; every march lookup below goes through it.
        /// </summary>
        private MarchManager _marchManager;

        protected override void Initialize()
        {
            base.Initialize();

            _mapMarchManager.USER_MAP_UPDATE += MapMarchManagerOnUserMapUpdate;
        }

        private void MapMarchManagerOnUserMapUpdate()
        {
            Clear();

            // The previous manager's handlers are removed first, so events from it stop changing
            // this set and the handlers are not attached twice.
            if (_marchManager != null)
            {
                _marchManager.ADD -= MarchManagerOnAdd;
                _marchManager.UPDATE -= MarchManagerOnUpdate;
                _marchManager.REMOVE -= MarchManagerOnRemove;
            }

            _marchManager = _mapMarchManager.User;

            _marchManager.ADD += MarchManagerOnAdd;
            _marchManager.UPDATE += MarchManagerOnUpdate;
            _marchManager.REMOVE += MarchManagerOnRemove;

            UpdateDeposits();
        }

        public event Action<int> REMOVE { add { _removeListener.Add(value);} remove { _removeListener.Remove(value);}} private readonly OneListener<int> _removeListener = new OneListener<int>();
        public event Action<int> ADD { add { _addListener.Add(value);} remove { _addListener.Remove(value);}} private readonly OneListener<int> _addListener = new OneListener<int>();
        public event Action<int> UPDATE { add { _updateListener.Add(value);} remove { _updateListener.Remove(value);}} private readonly OneListener<int> _updateListener = new OneListener<int>();

        public IEnumerable<DepositResourceCollect> Collection { get { return _deposits.Values; } }

        public int Count { get { return _deposits.Count; } }

        public DepositResourceCollect Get(int marchId)
        {
            DepositResourceCollect march;
            if (_deposits.TryGetValue(marchId, out march))
            {
                return march;
            }

            return null;
        }

        public DepositResourceCollect Get(Point coords)
        {
            DepositResourceCollect march;
            // When several marches sit on the same coords, the first in dictionary enumeration
            // order is returned.
            if ((march = _deposits.Values.FirstOrDefault(m => m.Coords == coords)) != null)
            {
                return march;
            }

            return null;
        }

        public override void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Keyed by march id; each entry is disposed before it leaves the dictionary.
        /// </summary>
        private readonly Dictionary<int, DepositResourceCollect> _deposits = new Dictionary<int, DepositResourceCollect>();
        private void UpdateDeposits()
        {
            Clear();

            // Only marches for this player's id, of Deposit type and with Standing status, are
            // kept; ToArray takes a snapshot before entries are added.
            var deposits = _marchManager.GetMarches(_playerInfo.UserId).Where(m => m.Type == MarchType.Deposit && m.Status == MarchStatus.Standing).ToArray();

            foreach (var march in deposits)
            {
                AddDeposit(march);
            }
        }

        private void AddDeposit(MapMarch march)
        {
            var deposit = new DepositResourceCollect(march);
            // ADD fires after the entry is stored, so listeners can already read it through Get.
            _deposits[march.MarchId] = deposit;

            OnAdd(march.MarchId);
        }

        private void RemoveDeposit(int marchId)
        {
            DepositResourceCollect deposit;
            if (_deposits.TryGetValue(marchId, out deposit))
            {
                deposit.Dispose();
                _deposits.Remove(marchId);

                // REMOVE fires after disposal and removal, so Get(marchId) returns null inside a
                // listener.
                OnRemove(marchId);
            }
        }

        private void MarchManagerOnRemove(int marchId)
        {
            RemoveDeposit(marchId);
        }

        private void MarchManagerOnUpdate(int marchId)
        {
            DepositResourceCollect deposit;
            if (_deposits.TryGetValue(marchId, out deposit))
            {
                // A tracked march that stops being a standing deposit, for example one that starts
                // returning, raises REMOVE instead of UPDATE.
                var march = _marchManager.Get(marchId);
                if (march.Type != MarchType.Deposit || march.Status != MarchStatus.Standing)
                {
                    RemoveDeposit(marchId);
                    return;
                }

                OnUpdate(marchId);
            }
            else
            {
                // An untracked march that becomes a standing deposit through an update is added
                // and raises ADD.
                var march = _marchManager.Get(marchId);
                if (march != null && march.Type == MarchType.Deposit && march.Status == MarchStatus.Standing)
                {
                    AddDeposit(march);
                }
            }
        }

        private void MarchManagerOnAdd(int marchId)
        {
            // An ADD for a march id that is already tracked is handled the same way as an update.
            if (_deposits.ContainsKey(marchId))
            {
                MarchManagerOnUpdate(marchId);
            }
            else
            {
                var march = _marchManager.Get(marchId);
                if (march != null && march.Type == MarchType.Deposit && march.Status == MarchStatus.Standing)
                {
                    AddDeposit(march);
                }
            }
        }

        private void Clear()
        {
            // Entries are disposed and dropped without raising REMOVE, both on a user map change
            // and when the set is rebuilt.
            foreach (var depositResourceCollect in _deposits.Values)
            {
                depositResourceCollect.Dispose();
            }
            _deposits.Clear();
        }

        private void OnRemove(int id)
        {
            _removeListener.Invoke(id);
        }

        private void OnAdd(int id)
        {
            _addListener.Invoke(id);
        }

        private void OnUpdate(int id)
        {
            _updateListener.Invoke(id);
        }
    }
}
