/*
 * Renders a container statistics row: its own name, value and color, then one pooled
 * StatisticsView per child item, each offered to LocaleazableCreated before its model is set.
 * ThreeColumnsContainerStatisticsView overrides OnModelChanged and runs this first.
 */
using System;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ContainerStatisticsView : BehaviourWithModel<ContainerStatisticsValue>, ILocalizeableContainer
    {
        private System.Action<Component> _localeazableCreated;

        [SerializeField] private Text _txtName;
        [SerializeField] private Text _txtValue;
        [SerializeField] private Outline _outline;
        [SerializeField] private global::Utilities.ComponentPoolFactory _itemsPoolFactory;

        public System.Action<Component> LocaleazableCreated
        {
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        protected override void OnModelChanged(ContainerStatisticsValue model)
        {
            _txtName.text = model.Name;
            _txtValue.text = model.Value;
            _txtValue.color = model.Color;

            // The outline is optional in the prefab; when it is present, it is turned off for red
            // values.
            if (null != _outline)
            {
                _outline.enabled = !model.IsRed;
            }

            // Pooling everything and then hiding the unused instances keeps the visible child rows
            // equal in number to model.Items.
            _itemsPoolFactory.PutInstancesToPool();

            foreach (var item in model.Items)
            {
                var view = _itemsPoolFactory.Get<StatisticsView>();
                _localeazableCreated.SafeInvoke(view);
                view.Model = item;
            }

            _itemsPoolFactory.HideUnusedInstances();
        }
    }
}
