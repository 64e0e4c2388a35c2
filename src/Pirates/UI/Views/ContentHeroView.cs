/*
 * Renders the hero tab: an experience bar with level labels, then general statistics rows and
 * container statistics rows from two pools. When NextLevel is null, a separate max-level bar and a
 * total-experience label are shown instead of the progress bar and the level pair. A null model
 * leaves the view unchanged.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class ContentHeroView : BehaviourWithModel<ContentHeroModel>, ILocalizeableContainer
    {
        private System.Action<Component> _localeazableCreated;

        [SerializeField] private global::Utilities.ComponentPoolFactory _generalItemsPool;
        [SerializeField] private global::Utilities.ComponentPoolFactory _itemsPool;

        [SerializeField] private Text _txtExperience;
        [SerializeField] private Text _txtLevel;
        [SerializeField] private Text _txtLevelNext;
        [SerializeField] private Slider _sldrExpirence;

        [SerializeField] private Slider _sldrExpirenceMax;
        [SerializeField] private Text _txtExperienceMax;

        public System.Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        private void AddLocalizedField(Component item)
        {
            _localeazableCreated.SafeInvoke(item);
        }

        protected override void OnApplyModel(ContentHeroModel model)
        {
            base.OnApplyModel(model);

            if (null == model)
                return;

            // Exactly one of the two bars is active, chosen by whether a next level exists.
            _sldrExpirence.gameObject.SetActive(model.NextLevel != null);
            _sldrExpirenceMax.gameObject.SetActive(model.NextLevel == null);

            // Dividing as doubles avoids integer truncation: 250 / 1000 gives 0.25. Both bars get
            // the same ratio. A NextExperience of 0 yields infinity or NaN instead of throwing.
            _sldrExpirence.value = (float)((double)model.Experience / model.NextExperience);
            _sldrExpirenceMax.value = (float)((double)model.Experience / model.NextExperience);

            if (model.NextLevel != null)
            {
                _txtExperience.text = string.Format("{0}/{1}", global::Utilities.TextsUtilites.GetNumberText(model.Experience), global::Utilities.TextsUtilites.GetNumberText(model.NextExperience));
                _txtLevel.text = model.Level.ToString();
                _txtLevelNext.text = model.NextLevel.ToString();
            }
            else
            {
                _txtExperienceMax.text = global::Utilities.TextsUtilites.GetNumberText(model.Experience);
            }

            _generalItemsPool.PutInstancesToPool();
            _itemsPool.PutInstancesToPool();

            // One counter spans both loops, so with three general rows those rows get 1 to 3 and
            // the first container row gets 4.
            int i = 1;
            foreach (var item in model.GeneralStatistics)
            {
                var view = _generalItemsPool.Get<StatisticsView>(i++);
                AddLocalizedField(view);
                view.Model = item;
            }

            foreach (var item in model.Statistics)
            {
                var view = _itemsPool.Get<ContainerStatisticsView>(i++);
                AddLocalizedField(view);
                view.Model = item;
            }

            _generalItemsPool.HideUnusedInstances();
            _itemsPool.HideUnusedInstances();
        }

        protected override void OnModelChanged(ContentHeroModel model) {}
    }
}
