/*
 * Plain data that the craft selection mediator builds in one pass and the view's SetData copies
 * into its labels, progress bar and action button.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class SelectCraftEntity
    {
        public string WindowDescriptionText { get; set; }

        public string BonusText { get; set; }

        public string BonusValue { get; set; }

        public bool EnableProgress { get; set; }

        public string ProgressTitle { get; set; }

        public string ProgressText { get; set; }

        /// <summary>
        /// The progress range and position are in the craft timer's units, and SetData applies min
        /// and max before the value.
        /// </summary>
        public float ProgressMin { get; set; }

        public float ProgressMax { get; set; }
        
        public float ProgressValue { get; set; }

        public AsyncSprite ProgressIcon { get; set; }

        public string ActionButtonText { get; set; }

        public bool ActionButtonGrayscale { get; set; }
    }
}
