/*
 * Plain mutable holder for one research list entry's display values: the entry's title,
 * description and ribbon text, async sprites for the main and progress images, flags that show or
 * hide the button, progress bar, mini image and background, and a min, max and value triple for
 * the progress bar.
 */
using Pirates.Managers;

namespace Pirates.UI.Entity
{
    using UnityEngine;

    public class ResearchListItemEntity
    {
        public string Key { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string RibbonTitle { get; set; }

        public string RibbonText { get; set; }

        public AsyncSprite Image { get; set; }

        public bool ShowButton { get; set; }

        public string ButtonText { get; set; }

        public bool ButtonGrayscaled { get; set; }

        public bool ShowProgress { get; set; }

        public string ProgressText { get; set; }

        public string ProgressTitle { get; set; }

        public AsyncSprite ProgressImage { get; set; }

        public AsyncSprite ProgressMiniImage { get; set; }

        public bool ShowProgressMiniImage { get; set; }

        /// <summary>
        /// These three range values are not checked against one another, so nothing here keeps
        /// ProgressValue between ProgressMin and ProgressMax.
        /// </summary>
        public float ProgressMin { get; set; }

        public float ProgressMax { get; set; }

        public float ProgressValue { get; set; }

        public bool ShowBackground { get; set; }
    }
}
