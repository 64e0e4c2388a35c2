/*
 * Hero panel of the player info window: fills in the name, picture, level and experience bar, then
 * hands the slot entries to the base HeroItemsView.
 */
using Pirates.Managers;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class PlayerInfoHeroItemsView : HeroItemsView
    {
        /// <summary>
        /// Renders progress with a backslash between the numbers, for example "200\500".
        /// </summary>
        private const string kProgressFormat = "{0}\\{1}";

        #region Editor

        [SerializeField]
        private Text _txtHeroName;

        [SerializeField]
        private Text _txtExpHero;

        [SerializeField]
        private Slider _sldExpHero;

        [SerializeField]
        private Text _txtHeroLevel;

        [SerializeField]
        private Text _txtNextHeroLevel;

        #endregion
        
        public void SetHeroData(string heroName, int level, int? nextLevel, AsyncSprite avatar, ExperienceInfo exp, HeroSlotEntity[] slotData, string maximumName)
        {
            _txtHeroName.text = heroName;

            AsyncImageUtils.SetSprite(_heroImage, avatar);

            // Progress is measured within the current level. For example 1200 points between
            // thresholds 1000 and 1500 gives 200 of 500 and a slider at 0.4, and a zero span shows
            // a full slider.
            long levelProgress = exp.CurrentPoint - exp.MinLevelPoint;
            long levelSpan = exp.MaxLevelPoint - exp.MinLevelPoint;

            _txtExpHero.text = string.Format(kProgressFormat, levelProgress, levelSpan);
            _sldExpHero.value = levelSpan != 0 ? (float)levelProgress/levelSpan : 1;
            _txtHeroLevel.text = level.ToString();

            // At the max level nextLevel is null, and the parent of the current level text is
            // hidden.
            _txtHeroLevel.transform.parent.gameObject.SetActive(nextLevel.HasValue);

            // Without a next level the current level fills that text and the progress text is
            // replaced by the localized maximum word.
            _txtNextHeroLevel.text = !nextLevel.HasValue ? level.ToString() : nextLevel.ToString();

            if (!nextLevel.HasValue)
            {
                _txtExpHero.text = maximumName;
            }

            UpdateSlotItems(slotData);
        }
    }
}
