/*
 * Holds campaign chapters, each with missions and their quests. Parse reorders the chapters and
 * each chapter's missions into chain order, where every element names the id of the next and -1
 * marks the last. The sort walks backwards from that last element to fill a new array, and falls
 * back to ordering by id when the chain can't be followed. GetQuestIdByType then scans chapters,
 * missions and quests in that order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Records.Initialization {
    public class CampainMissionRecord {
        public int id;
        public string name;
        public string icon;
        public string description;
        public int[] rewards;
        public int nextMissionId;
        public QuestRecordOld[] quests;
    }

    public class ChapterRecord {
        public int id;
        public string name;
        public string icon;
        public int[] rewards;
        public int requiredCCLevel;
        public int nextChapterId;
        public CampainMissionRecord[] missions;
    }

    public class OnlineCompanyRecordMap {
        public ChapterRecord[] collection;

        public void Parse(ChapterRecord[] chapters) {
            // Null input keeps any earlier collection and skips sorting.
            if (chapters == null) return;

            collection = chapters;
            SortRecord();
        }

        /// <summary>
        /// Returns an empty array before any Parse; null missions or quests arrays are skipped, and
        /// matching ids come out in chapter, mission, quest order.
        /// </summary>
        public int[] GetQuestIdByType(int questType) {
            var resultList = new List<int>();
            if (collection == null) return new int[0];
            for (var i = 0; i < collection.Length; i++) {
                var missions = collection[i].missions;
                if (missions == null) continue;
                for (var j = 0; j < missions.Length; j++) {
                    var quests = missions[j].quests;
                    if (quests == null) continue;
                    for (var k = 0; k < quests.Length; k++)
                        if (quests[k].type == questType)
                            resultList.Add(quests[k].id);
                }
            }

            return resultList.ToArray();
        }

        private void SortRecord() {
            if (collection == null) return;

            ChaptersSort(ref collection);
            foreach (var campaign in collection) {
                if (campaign == null || campaign.missions == null) continue;
                // Passing the field by ref lets a successful chain sort replace each chapter's
                // missions array.
                MissionSort(ref campaign.missions);
            }
        }

        /// <summary>
        /// Fills temp from the end: the chapter with nextChapterId -1 goes last, then each earlier
        /// slot gets the chapter pointing at the one after it. Example: 1→2→3 with 3 ending gives
        /// [_,_,3], then [_,2,3], then [1,2,3]. With no end marker or a broken link, data is sorted
        /// by id in place and temp is dropped.
        /// </summary>
        private void ChaptersSort(ref ChapterRecord[] data) {
            if (data == null || data.Length == 0) return;

            var capacity = data.Length;
            var temp = new ChapterRecord[capacity];
            var first = data.FirstOrDefault(x => x.nextChapterId == -1);
            if (first != null) temp[capacity - 1] = first;
            else {
                Array.Sort(data, OnChaptersSort);
                return;
            }

            // Runs capacity-1 times, filling every slot except the last, which was set above.
            for (var i = capacity; i > 1; i--) {
                var nextId = temp[i - 1].id;
                var record = data.FirstOrDefault(x => x.nextChapterId == nextId);
                if (record != null) temp[i - 2] = record;
                else {
                    Array.Sort(data, OnChaptersSort);
                    return;
                }
            }

            // The caller's reference is replaced only when every slot was filled; the fallbacks
            // keep the original array object.
            data = temp;
        }

        /// <summary>
        /// Same backward chain walk as ChaptersSort, following nextMissionId.
        /// </summary>
        private void MissionSort(ref CampainMissionRecord[] data) {
            if (data == null || data.Length == 0) return;

            var capacity = data.Length;
            var temp = new CampainMissionRecord[capacity];
            var first = data.FirstOrDefault(x => x.nextMissionId == -1);
            if (first != null) temp[capacity - 1] = first;
            else {
                Array.Sort(data, OnMissionSort);
                return;
            }

            for (var i = capacity; i > 1; i--) {
                var nextId = temp[i - 1].id;
                var record = data.FirstOrDefault(x => x.nextMissionId == nextId);
                if (record != null) temp[i - 2] = record;
                else {
                    Array.Sort(data, OnMissionSort);
                    return;
                }
            }

            data = temp;
        }

        #region Comparers

        /// <summary>
        /// Ascending id order used only by the fallback sorts.
        /// </summary>
        private int OnChaptersSort(ChapterRecord x, ChapterRecord y) => x.id < y.id ? -1 : 1;
        private int OnMissionSort(CampainMissionRecord x, CampainMissionRecord y) => x.id < y.id ? -1 : 1;

        #endregion

        public ChapterRecord[] ChaptersCollection => collection;
    }
}
