/*
 * Renders the power tab: the total power as a formatted number, then one icon statistics row per
 * item from a single pool. Each row is passed to LocaleazableCreated before its model is set. A
 * null model leaves the view unchanged.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class ContentPowerView : BehaviourWithModel<ContentPowerModel>, ILocalizeableContainer
    {
        private System.Action<Component> _localeazableCreated;

        [SerializeField] private global::Utilities.ComponentPoolFactory _contentPoolFactory;
        [SerializeField] private Text _txtTotalPower;

        public System.Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        private void AddLocalizedField(Component item)
        {
            _localeazableCreated.SafeInvoke(item);
        }

        protected override void OnApplyModel(ContentPowerModel model)
        {
            base.OnApplyModel(model);

            if (null == model)
                return;

            // Uses the same number formatting that the hero tab applies to experience.
            _txtTotalPower.text = global::Utilities.TextsUtilites.GetNumberText(model.TotalPower);

            _contentPoolFactory.PutInstancesToPool();

            // Rows are requested with a running number starting at 1.
            int i = 1;
            foreach (var item in model.Items)
            {
                var view = _contentPoolFactory.Get<StatisticsWithIconView>(i++);
                AddLocalizedField(view);
                view.Model = item;
            }

            _contentPoolFactory.HideUnusedInstances();
        }

        protected override void OnModelChanged(ContentPowerModel model) {}
    }
}
