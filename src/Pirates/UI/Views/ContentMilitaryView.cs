/*
 * Renders the military tab: top entries as icon statistics rows and bottom entries as clickable
 * icon container rows, each from its own pool. A click on a bottom row is forwarded through
 * ON_ITEM_CLICK with that row's model. Each row is offered to LocaleazableCreated, and a null
 * model leaves the view unchanged.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ContentMilitaryView : BehaviourWithModel<ContentMilitaryModel>, ILocalizeableContainer
    {
        private System.Action<Component> _localeazableCreated;

        public event Action<ContainerStatisticsValue> ON_ITEM_CLICK
        {
            add { _onBtnMilitaryInfoClickListener.Add(value); }
            remove { _onBtnMilitaryInfoClickListener.Remove(value); }
        }
        
        private OneListener<ContainerStatisticsValue> _onBtnMilitaryInfoClickListener = new OneListener<ContainerStatisticsValue>();
        
        [SerializeField] private global::Utilities.ComponentPoolFactory _topPoolFactory;
        [SerializeField] private global::Utilities.ComponentPoolFactory _bottomPoolFactory;

        public Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        private void AddLocalizedField(Component item)
        {
            _localeazableCreated.SafeInvoke(item);
        }

        protected override void OnApplyModel(ContentMilitaryModel model)
        {
            base.OnApplyModel(model);

            if (null == model)
                return;

            _topPoolFactory.PutInstancesToPool();
            _bottomPoolFactory.PutInstancesToPool();

            foreach (var item in model.TopItems)
            {
                // Every top row is requested with the same argument 1, whereas the other tabs pass
                // a running counter.
                var view = _topPoolFactory.Get<StatisticsWithIconView>(1);
                AddLocalizedField(view);
                view.Model = item;
            }

            foreach (var item in model.BottomItems)
            {
                var view = _bottomPoolFactory.Get<ContainerStatisticsWithIconView>();
                AddLocalizedField(view);
                // Subscribed before the model is set. The row reads its Model only when clicked,
                // so subscribers still receive the current item.
                view.ON_ITEM_CLICK += _onBtnMilitaryInfoClickListener.Invoke;
                view.Model = item;
            }

            _topPoolFactory.HideUnusedInstances();
            _bottomPoolFactory.HideUnusedInstances();
        }

        protected override void OnModelChanged(ContentMilitaryModel model) {}
    }
}
