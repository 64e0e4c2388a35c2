/*
 * Plain data carrier that a UI layer can fill to describe one item: its id, title, icon and
 * background sprites, button captions with separate flags for showing each button, and flags that
 * gate the rune, bonus and type sections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class DescriptionThingEntity
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite BackgroundSprite { get; set; }
		public string BreakButtonText { get; set; }
		public string WearButtonText { get; set; }
		public string RemoveButtonText { get; set; }
        public string BonusesTitleText { get; set; }
        public bool BreakButtonEnable { get; set; }
        public bool WearButtonEnable { get; set; }
        public bool RemoveButtonEnable { get; set; }
        public bool RunesEnable { get; set; }
        public bool BonusesEnable { get; set; }
        public bool TypesEnable { get; set; }
        public bool WearButtonGrey { get; set; }
        public bool InfoButtonEnable { get; set; }

        /// <summary>
        /// None of the lists is created here, so each stays null until a caller assigns it, and
        /// readers must check before iterating.
        /// </summary>
        public List<DescriptionThingRuneEntity> Runes { get; set; }
        public List<DescriptionThingParamEntity> Params { get; set; }
        public List<DescriptionThingParamEntity> Bonuses { get; set; }
        public List<DescriptionThingParamEntity> Types { get; set; }
    }
}
