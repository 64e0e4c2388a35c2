/*
 * Plain data holders for a hero avatar-change screen. HeroChangeAvatarEntity carries display
 * strings, counts, icons and selection state, and holds a list of HeroChangeAvatarItemEntity rows,
 * each with its own id, index, selected flag and image. Neither class has any logic, so whatever
 * fills and reads them keeps the values consistent.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class HeroChangeAvatarEntity
    {
        public string Title { get; set; }
        public AsyncSprite HeroAvatarIcon { get; set; }
        public string AvaibleText { get; set; }
        public string NotAvaible { get; set; }
        public string ApplyText { get; set; }
        public string BuyAndUse { get; set; }
        public string ChangeText { get; set; }
        public string EditText { get; set; }
        public int CrystallCost { get; set; }
        public int AvaibleQuantity { get; set; }
        public string ItemDescription { get; set; }
        public AsyncSprite ItemIcon { get; set; }
        /// <summary>
        /// HeroAvatars is a public field, not a property, and nothing here initialises it. It stays
        /// null until a caller assigns a list.
        /// </summary>
        public List<HeroChangeAvatarItemEntity> HeroAvatars;
        public int SelectedIndex { get; set; }
        public int CurrentAvatarID { get; set; }
        public string HeroName { get; set; }
    }
    
    public class HeroChangeAvatarItemEntity
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public bool Selected { get; set; }
        public AsyncSprite Image { get; set; }
    }
}
