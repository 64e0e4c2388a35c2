/*
 * Renders a named category followed by one pooled ContainerStatisticsView per item. Each row is
 * offered to LocaleazableCreated before its model is set, so listeners receive every row,
 * including reused ones.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class CategoryContainerStatisticsView : BehaviourWithModel<CategoryContainerStatisticsValue>, ILocalizeableContainer
    {
        [SerializeField] private Text _txtName;
        [SerializeField] private global::Utilities.ComponentPoolFactory _itemsPoolFactory;

        private System.Action<Component> _localeazableCreated;

        public System.Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        protected override void OnModelChanged(CategoryContainerStatisticsValue model)
        {
            _txtName.text = model.Name;

            // Returning all instances first lets existing rows be reused. HideUnusedInstances then
            // hides the ones a shorter list no longer needs. Rows are requested with a running
            // number starting at 1.
            _itemsPoolFactory.PutInstancesToPool();

            int i = 1;
            foreach (var item in model.Items)
            {
                var view = _itemsPoolFactory.Get<ContainerStatisticsView>(i++);
                _localeazableCreated.SafeInvoke(view);
                view.Model = item;
            }

            _itemsPoolFactory.HideUnusedInstances();
        }
    }
}
