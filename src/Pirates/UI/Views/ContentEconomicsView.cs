/*
 * Renders the economics tab from a ContentEconomicsModel. Top items become clickable icon rows and
 * bottom items become plain container rows, each drawn from its own component pool. Row clicks and
 * the two buttons are forwarded to subscribers through OneListener-backed events. Each row is
 * handed to LocaleazableCreated before its model is set. Drawing happens only in OnApplyModel;
 * OnModelChanged does nothing.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ContentEconomicsView : BehaviourWithModel<ContentEconomicsModel>, ILocalizeableContainer
    {
        private System.Action<Component> _localeazableCreated;

        public event Action<ContainerStatisticsValue> ON_ITEM_CLICK
        {
            add { _onItemClickListener.Add(value); }
            remove { _onItemClickListener.Remove(value); }
        }

        public event Action BTN_SHOW_TOTAL_VALUES_CLICK
        {
            add { _onBtnShowTotalValuesClickListener.Add(value); }
            remove { _onBtnShowTotalValuesClickListener.Remove(value); }
        }

        public event Action BTN_SHOW_CARAVANS_CLICK
        {
            add { _onBtnShowCaravansClickListener.Add(value); }
            remove { _onBtnShowCaravansClickListener.Remove(value); }
        }

        public Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        [SerializeField] private global::Utilities.ComponentPoolFactory _topPoolFactory;
        [SerializeField] private global::Utilities.ComponentPoolFactory _bottomPoolFactory;
        [SerializeField] private ButtonBehaviour _btnShowTotalValues;
        [SerializeField] private ButtonBehaviour _btnShowCaravans;

        private readonly OneListener<ContainerStatisticsValue> _onItemClickListener = new OneListener<ContainerStatisticsValue>();
        private OneListener _onBtnShowTotalValuesClickListener = new OneListener();
        private OneListener _onBtnShowCaravansClickListener = new OneListener();

        protected override void OnEnable()
        {
            base.OnEnable();

            // Button wiring lives in OnEnable and OnDisable, so clicks reach subscribers only
            // while the view is active.
            _btnShowTotalValues.onClick.AddListener(_onBtnShowTotalValuesClickListener.Invoke);
            _btnShowCaravans.onClick.AddListener(_onBtnShowCaravansClickListener.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners clears every listener on these buttons, not only the ones added
            // in OnEnable.
            _btnShowTotalValues.onClick.RemoveAllListeners();
            _btnShowCaravans.onClick.RemoveAllListeners();
        }

        private void AddLocalizedField(Component item)
        {
            _localeazableCreated.SafeInvoke(item);
        }

        protected override void OnApplyModel(ContentEconomicsModel model)
        {
            base.OnApplyModel(model);

            // A null model leaves the previously drawn rows in place.
            if (null == model)
                return;

            // Both pools are emptied first so that existing instances can be reused.
            // HideUnusedInstances at the end hides any rows left over from a longer previous
            // model.
            _topPoolFactory.PutInstancesToPool();
            _bottomPoolFactory.PutInstancesToPool();

            foreach (var item in model.TopItems)
            {
                var view = _topPoolFactory.Get<ContainerStatisticsWithIconView>();
                AddLocalizedField(view);
                view.Model = item;
                // Compiles because an Action taking ContainerStatisticsValue accepts the more
                // derived icon value, so a top-row click reaches ON_ITEM_CLICK subscribers typed
                // as ContainerStatisticsValue.
                view.ON_ITEM_CLICK += _onItemClickListener.Invoke;
            }

            foreach (var item in model.BottomItems)
            {
                var view = _bottomPoolFactory.Get<ContainerStatisticsView>();
                AddLocalizedField(view);
                view.Model = item;
            }

            _topPoolFactory.HideUnusedInstances();
            _bottomPoolFactory.HideUnusedInstances();
        }

        protected override void OnModelChanged(ContentEconomicsModel model) {}
    }
}
