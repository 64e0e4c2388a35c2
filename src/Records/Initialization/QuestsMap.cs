/*
 * Data shapes for timed quests: quest definitions with type and display text, per-player quest
 * state with level, remaining time and items, and an older quest layout with a numeric type and
 * three generic parameters.
 */
#region using

using Common.Data;
using Injection;
using MVC.Logger;
using Utilities.ExtensionsMethods;

#endregion

namespace Records.Initialization {
    public class TimeQuestsInitialize {
        public QuestRecordInitialize[] quests;
    }

    public class QuestsInfo {
        public int remainingTime;
        public QuestRecord[] quests;
    }

    public class QuestRecordInitialize {
        public int id;
        public TypeQuest type;
        public string name;
        public string image;
        public string description;
    }

    public class QuestRecord {
        public int id;
        public int level;
        public int remainingTime;
        public ItemLevelCount[] items;

        /// <summary>
        /// Parameterless construction sets remaining time to -1 rather than leaving it at 0.
        /// </summary>
        public QuestRecord()
        {
            remainingTime = -1;
        }

        public QuestRecord(int id, int level, int remainingTime, ItemLevelCount[] items) {
            this.id = id;
            this.level = level;
            this.remainingTime = remainingTime;
            this.items = items;
        }
    }

    public class QuestRecordOld {
        public int id;
        public int type;
        public int param1;
        public int param2;
        public int param3;
    }
}
