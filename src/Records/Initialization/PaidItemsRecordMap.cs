/*
 * Indexes paid mission items. Parse fills three maps from one data object: fight items by object
 * id, paid items by object id, and per-mission lists of paid item ids. GetByMissionId resolves a
 * mission's id list through the paid item map.
 */
#region using

using System;
using System.Collections.Generic;
using Common.Data;

#endregion

namespace Records.Initialization {
    public class PaidItemsRecordMap : IDisposable {
        private readonly Dictionary<int, ItemLevelCount> _fightItems = new Dictionary<int, ItemLevelCount>();
        private readonly Dictionary<int, PaidItemRecordOld> _paidItemsMap = new Dictionary<int, PaidItemRecordOld>();
        private readonly Dictionary<int, int[]> _paidItemsByMissions = new Dictionary<int, int[]>();

        private void Clear() {
            _fightItems.Clear();
            _paidItemsMap.Clear();
            _paidItemsByMissions.Clear();
        }

        public void Parse(MissionsPaidItems data) {
            // Null data leaves the previous maps untouched; otherwise all three are cleared first,
            // and a duplicate id makes Add throw.
            if (data == null) return;
            Clear();
            foreach (var item in data.fightItems)
                _fightItems.Add(item.objectId, item.item);
            foreach (var item in data.paidItems)
                _paidItemsMap.Add(item.objectId, item);
            foreach (var paidItemsByMission in data.paidItemsByMissions)
                _paidItemsByMissions.Add(paidItemsByMission.id, paidItemsByMission.items);
        }

        public ItemLevelCount GetFightItemById(int id) {
            return _fightItems.TryGetValue(id, out var item) ? item : null;
        }

        /// <summary>
        /// Unknown missions and empty id lists give an empty array; ids with no paid item entry are
        /// skipped, so the result can be shorter than the id list.
        /// </summary>
        public PaidItemRecordOld[] GetByMissionId(int missionId) {
            if (!_paidItemsByMissions.TryGetValue(missionId, out var ids) || ids.Length <= 0)
                return new PaidItemRecordOld[0];
            var items = new List<PaidItemRecordOld>();
            foreach (var id in ids)
                if (_paidItemsMap.TryGetValue(id, out var item))
                    items.Add(item);
            return items.ToArray();
        }

        public void Dispose() => Clear();
    }
}
