/*
 * Window view for the pool, march and garrison tabs: it registers the three tab views as
 * localization containers, shows the shared troop count, label and hint from the model, and turns
 * tab bar changes into typed TAB_INDEX_CHANGED events. The selected tab lives only in the tab bar
 * and is read or written through SelectedTab.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities;
using UnityEngine.UI;
using Pirates.UI.Models;
using Pirates.Managers;
using Core;

namespace Pirates.UI.Views
{
    public sealed class PoolMarchGarrisonsView : LocalizedWindowViewWithModel<PoolMarchGarrisonModel>
    {
        [SerializeField]
        internal PoolTabView PoolTabView;
        [SerializeField]
        internal MarchTabView MarchTabView;
        [SerializeField]
        internal GarrisonsTabView GarrisonsTabView;

        [SerializeField]
        private GameObject _goGeneralNumberPanel;
        [SerializeField]
        private Text _txtTotalTroopsLabel;
        [SerializeField]
        private Text _txtTotalTroops;
        [SerializeField]
        private TabBarComponent _tabBarComponent;
        [SerializeField]
        private Text _txtHint;

        [SerializeField]
        internal PoolMarchGarrisonsBubbleView bubbleView;

        private readonly OneListener<PoolMarchGarrisonsTab> _tabIndexChangedListener = new OneListener<PoolMarchGarrisonsTab>();

        public event System.Action<PoolMarchGarrisonsTab> TAB_INDEX_CHANGED
        {
            add
            {
                _tabIndexChangedListener.Add(value);
            }

            remove
            {
                _tabIndexChangedListener.Remove(value);
            }
        }

        /// <summary>
        /// Registers each tab for localization and listens to tab changes; OnDisable drops the tab
        /// listener again so re-enabling does not subscribe twice.
        /// </summary>
        protected override void OnEnable()
        {
			base.OnEnable();
            AddContainer(PoolTabView);
            AddContainer(MarchTabView);
            AddContainer(GarrisonsTabView);

            _tabBarComponent.TabChangedEvent += OnTabChanged;
        }

        protected override void OnDisable()
        {
			base.OnDisable();
            RemoveContainer(PoolTabView);

            _tabBarComponent.TabChangedEvent -= OnTabChanged;
        }

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get
            {
                // Passing true includes fields on inactive children, so hidden tabs are localized
                // too.
                return GetComponentsInChildren<ALocalizedField>(true);
            }
        }

        /// <summary>
        /// Casts between the enum and the tab bar index, so the enum's values must follow the tab
        /// order.
        /// </summary>
        public PoolMarchGarrisonsTab SelectedTab
        {
            get
            {
                return (PoolMarchGarrisonsTab)_tabBarComponent.SelectedTabIndex;
            }

            set
            {
                _tabBarComponent.SelectedTabIndex = (int)value;
            }
        }

        /// <summary>
        /// The count text is only written when a count exists; with none the panel is hidden and
        /// the old text is left as it was.
        /// </summary>
        protected override void OnModelChanged(PoolMarchGarrisonModel model)
        {
            _goGeneralNumberPanel.SetActive(model.GeneralNumbersCount.HasValue);
            _txtTotalTroopsLabel.text = model.GeneralNumbersLabel;
            if (model.GeneralNumbersCount.HasValue)
            {
                _txtTotalTroops.text = model.GeneralNumbersCount.ToString();
            }
            _txtHint.text = model.Hint;
        }

        /// <summary>
        /// Converts the raw index to the tab enum before notifying subscribers.
        /// </summary>
        private void OnTabChanged(int index)
        {
            _tabIndexChangedListener.SafeInvoke((PoolMarchGarrisonsTab)index);
        }
    }
}
