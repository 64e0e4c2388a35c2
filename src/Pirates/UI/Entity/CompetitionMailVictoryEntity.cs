/*
 * Plain data the competition result mail window is filled from. There is one object per message,
 * holding its texts, banner, date and time strings, reward list and button and arrow flags, and
 * one object per reward entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class CompetitionMailVictoryEntity
    {
        public string CompetitionTitle { get; set; }
        
        public string CompetitionDescription { get; set; }
        
        public AsyncSprite Banner { get; set; }
        
        public string DateText { get; set; }
        
        public string TimeText { get; set; }
        
        public string BonusesLabel { get; set; }
        
        public List<CompetitionRewardEntity> Bonuses { get; set; }
        
        public string DeleteButtonText { get; set; }
        
        public bool DeleteButtonEnable { get; set; }
        
        public bool RightArrowEnable { get; set; }
        
        public bool LeftArrowEnable { get; set; }
    }

    public class CompetitionRewardEntity
    {
        public string Title { get; set; }

        /// <summary>
        /// Holds the reward amount as text; the mediator fills it with the item count converted to
        /// a string.
        /// </summary>
        public string Description { get; set; }

        public AsyncSprite IconSprite { get; set; }
    }
}
