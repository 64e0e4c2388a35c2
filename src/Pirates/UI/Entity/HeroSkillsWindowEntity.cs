/*
 * Plain value-type holders for display data: one struct carries the texts, sprites, flags and
 * progress-bar figures of a hero skills window, the other describes a single requirement link with
 * its type, value, labels and icons. They have no behavior of their own: code fills the properties
 * and a view reads them. Because both are structs, assigning one copies all of its property
 * values.
 */
using Common;
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public struct HeroSkillsWindowEntity
    {
        public int Id { get; set; }
        public string SecondTitle { get; set; }
        
        /// <summary>
        /// Leaf image fields. The leaf progress bar uses int bounds and value, unlike the float
        /// card bars below.
        /// </summary>
        public AsyncSprite LeafImage { get; set; }
        public AsyncSprite LeafMiniImage { get; set; }
        public bool ShowLeafMiniImage { get; set; }
        public string LeafProgressTitle { get; set; }
        public string LeafProgressText { get; set; }
        public int LeafProgressMin { get; set; }
        public int LeafProgressMax { get; set; }
        public int LeafProgressValue { get; set; }
        public bool GreyscaleImage { get; set; }

        public string CardName { get; set; }
        public string CardDescription { get; set; }
        public string ProgressCurrentLevelText { get; set; }
        public string ProgressNextLevelText { get; set; }
        /// <summary>
        /// Two separate bars, each with its own min, max and value, show the current level and the
        /// next one.
        /// </summary>
        public float ProgressCurrentLevelMin { get; set; }
        public float ProgressCurrentLevelMax { get; set; }
        public float ProgressCurrentLevelValue { get; set; }
        public float ProgressNextLevelMin { get; set; }
        public float ProgressNextLevelMax { get; set; }
        public float ProgressNextLevelValue { get; set; }
        public bool ShowUpgradeButton { get; set; }
        public bool GreyscaleButton { get; set; }
        public string UpgradeButtonText { get; set; }
        
        public bool ShowError { get; set; }
        public string ErrorText { get; set; }
        public AsyncSprite ErrorSprite { get; set; }
        public string ScoreTitleText { get; set; }
        public string ScoreCountText { get; set; }
        public string ContainerTitleText { get; set; }
    }
    
    public struct HeroSkillsWindowLinkEntity
    {
        public int Id { get; set; }
        public RequirementType Type { get; set; }
        public int Value { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite IconMiniSprite { get; set; }
        public bool ShowIconMini { get; set; }
        public string ButtonText { get; set; }
    }
}
