/*
 * Reward lookup by id. GetById first calls the initialization manager's TryToInit with this map,
 * then reads a dictionary that Parse fills from a RewardRecord array. IsNeedToInit stays true
 * until Parse stores a non-null array.
 */
#region using

using System;
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using UnityEngine;

#endregion

namespace Records.Initialization {
    public class RewardRecordMap : IDisposable, IParse {
        [Inject] private InitializationManager _initializationManager;
        private RewardRecord[] _collection;
        private readonly Dictionary<int, RewardRecord> _dictionary = new Dictionary<int, RewardRecord>();

        public bool IsNeedToInit => null == _collection;

        public void Parse(object arg) {
            // The cast throws if arg is not a RewardRecord array, and a duplicate id makes Add
            // throw.
            var records = (RewardRecord[])arg;
            _dictionary.Clear();
            _collection = records;

            if (_collection != null)
                foreach (var item in _collection)
                    _dictionary.Add(item.id, item);
        }

        public RewardRecord GetById(int id) {
            TryToInit();
            _dictionary.TryGetValue(id, out var record);
            return record;
        }

        public void Dispose() {
            _dictionary.Clear();
            _collection = null;
        }

        private void TryToInit() => _initializationManager.TryToInit<RewardRecord[]>(this);
    }
}
