/*
 * Carries the display data for one item row in the choice window: ids, title, levels, sprites,
 * shine color, flags, and nested parameter rows and rune cell icons. The mediator fills every
 * property when it builds a row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity {
    public class ChoiseThingItemEntity {
        public int Id { get; set; }
        public int ObjectId { get; set; }
        public string Title { get; set; }
        public int HeroLevel { get; set; }
        public int RequirementLevel { get; set; }
        public int InventoryLevel { get; set; }
        /// <summary>
        /// Set when the hero's level is at least RequirementLevel, and used to sort usable items
        /// above the rest.
        /// </summary>
        public bool Valid { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite BackgroundSprite { get; set; }
        public Color ShineColor { get; set; }
        public bool ShowIconsBackground { get; set; }
        public bool ShowDressedContainer { get; set; }
        public string DressedTitle { get; set; }
        public List<ChoiseThingParamEntity> Params { get; set; }
        public List<ChoiceThingIconEntity> Icons { get; set; }
    }
}
