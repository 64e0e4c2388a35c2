/*
 * Data shapes for the quest window: the per-quest item the mediator filters and decorates, type
 * constants matching tab keys, rewards, and the bag of localized texts shared by the tabs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Utilities;
using System.Collections.Generic;

namespace Pirates.UI.WindowsData
{
    public class QuestWindowData : OverrodeOperator
    {
        public QuestItemData[] _quests;

        public QuestWindowData()
        {
        }

        public QuestWindowEntity Entity { get; set; }
    }

    /// <summary>
    /// The mediator writes the formatted, localized and visibility fields into these shared
    /// objects. Clone uses MemberwiseClone, so a clone shares the same Rewards array and Icon.
    /// </summary>
    public class QuestItemData : OverrodeOperator, ICloneable
    {
        public int Id;
        public string Name;
        public string LocalizedName;
        public int Level { get; set; }
        /// <summary>
        /// Compared with the QuestType constants and the window's tab keys; it also sets the info
        /// bubble slot pair.
        /// </summary>
        public int Type;
        public string QuestIcon;
        /// <summary>
        /// A value of 0 or less is counted in the info bubbles: 0 goes to the odd slot and a
        /// negative value to the even slot.
        /// </summary>
        public int RemainingTime;
        public string RemainingTimeFormatted { get; set; }
        public int MaxQuestValue;
        public string MaxQuestValueFormatted { get; set; }
        public int MinQuestValue;
        public int BoostRemainingTime;
        public float OnClientStartTime { get; set; }
        public bool IsComplete ;
        public bool IsActive { get; set; }
        public AsyncSprite Icon { get; set; }
        public string Description ;
        public string LocalizedDescription;
        public QuestReward[] Rewards;
        /// <summary>
        /// Set to false when a tab is refilled on open or tab switch; DataChange leaves it
        /// unchanged.
        /// </summary>
        public bool IsRewardsVisible;
        public object Clone() 
        {
            return this.MemberwiseClone();
        }

        public QuestItemData() { }
    }

    /// <summary>
    /// The values double as dictionary keys for the window's tabs, so changing them breaks tab
    /// lookup.
    /// </summary>
    public class QuestType
    {
        public const int USUAL = 0;
        public const int GENERAL = 1;
        public const int VIP = 2;

        public QuestType() { }
    }

    public class QuestReward 
    {
        public int id;
        public int type;
        public int level { get; set; }
        public string Name { get; set; }
        public int count;
        public string FormatedCount { get; set; }
        public AsyncSprite Icon { get; set; }

        public override string ToString() 
        {
            return string.Format("[QuestReward] {0} {1} {2}", id, type, count);
        }

        /// <summary>
        /// True for any non-null reward, which lets callers write if (reward).
        /// </summary>
        public static implicit operator bool (QuestReward data)
        {
            return !ReferenceEquals(data, null);
        }
    }

    public class QuestWindowEntity : OverrodeOperator
    {
        public string Title { get; set; }
        public string QuestsRegular { get; set; }
        public string QuestsClan { get; set; }
        public string QuestsVip { get; set; }
        
        public string QuestRefresh { get; set; }
        public string QuestType { get; set; }
        public string QuestTime { get; set; }
        public string QuestCompleted { get; set; }
        public string Perform { get; set; }
        public string SpeedUp { get; set; }
        public string QuestGetReward { get; set; }
        public string QuestReward { get; set; }
        public string HeroExp { get; set; }
        public string QuestCompletedItem { get; set; }
        public string Refresh { get; set; }
        public string QuestVipDeactivated { get; set; }
        public string VipStatus { get; set; }
        public string Instant { get; set; }
        public string VailorPoints { get; set; }
        public string LoyalityPoints { get; set; }
        public string ShowMore { get; set; }
        public string HideAll { get; set; }
        public string Level1;
        public string Level2;
        public string Level3;
        public string Level4;
        public string Level5;
        public string Level6;
        public string Level7;
        public string Level8;

        /// <summary>
        /// Built once on first read from the Level fields at that moment. For example, if it is
        /// read while Level1 is still null, key 1 stays null even after Level1 is assigned later.
        /// </summary>
        private Dictionary<int, string> _levelToLocalizationName;

        public Dictionary<int, string> LevelToLocalizationName
        {
            get
            {
                if (_levelToLocalizationName == null)
                {
                    _levelToLocalizationName = new Dictionary<int, string>
                    {
                        {1, Level1},
                        {2, Level2},
                        {3, Level3},
                        {4, Level4},
                        {5, Level5},
                        {6, Level6},
                        {7, Level7},
                        {8, Level8}
                    };
                }
                return _levelToLocalizationName;
            }
        }
    }
}
