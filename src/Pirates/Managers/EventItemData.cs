/*
 * Plain data holders that CompetitionManager fills for bonus events and competition league views.
 * The reward and task types have internal setters, so only code in this assembly assigns their
 * values, while their lists are created in constructors and filled in place.
 */
using Common.Utilities;
using Pirates.Records;
using System.Collections.Generic;

namespace Pirates.Managers
{
    public sealed class EventItemData
    {
        public string Icon;
        /// <summary>
        /// The first entry of Buffs, or null when Buffs is empty.
        /// </summary>
        public BuffRecord Buff;
        public BuffRecord[] Buffs;
        public string Name;
        public string Description;
        /// <summary>
        /// Seconds on the TimeManager.unscaledTime clock; GetAllActiveEvents treats both bounds as
        /// active.
        /// </summary>
        public float StartTime;
        public float EndTime;
    }

    public sealed class LeagueInfoData
    {
        public readonly List<TaskInfoEventItemData> Tasks;
        public readonly List<RewardInfoContainerEventItemData> Rewards;

        public LeagueInfoData()
        {
            Tasks = new List<TaskInfoEventItemData>();
            Rewards = new List<RewardInfoContainerEventItemData>();
        }

        /// <summary>
        /// Each entry is the points of the reward at the same index in Rewards.
        /// </summary>
        public int[] Achivements { get; internal set; }
        public int Index { get; internal set; }
        public int Points { get; internal set; }
    }

    public sealed class RewardInfoContainerEventItemData
    {
        public readonly List<RewardInfoEventItemData> Items;

        public RewardInfoContainerEventItemData()
        {
            Items = new List<RewardInfoEventItemData>();
        }

        public int Points { get; internal set; }
    }

    public sealed class RewardInfoEventItemData
    {
        public RewardInfoEventItemData()
        {

        }

        public int Count { get; internal set; }
        public string Icon { get; internal set; }
        public string Name { get; internal set; }
        public float Value { get; internal set; }
    }

    public class TaskInfoEventItemData
    {
        public TaskInfoEventItemData()
        {

        }

        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public int Value { get; internal set; }
    }
}
