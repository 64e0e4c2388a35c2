/*
 * Window view for one competition: it shows the title, the remaining time and a plane that
 * switches look when the event is completed, and hosts the info and ratings tab views.
 * OnApplyModel sets the title and the plane, while OnModelChanged only refreshes the time labels.
 * Tab changes come from the tab bar, whose event is re-exposed here. On each enable both tabs are
 * registered as localized containers and the first tab is selected.
 */
using System;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class DetailEventWindowView : LocalizedWindowViewWithModel<CompetitionItemModel>
    {
        [SerializeField]
        internal DetailInfoEventTabView InfoTab;
        [SerializeField]
        internal DetailRatingsEventTabView RatingsTab;
        
        [SerializeField]
        private Text _txtTime;
        [SerializeField]
        private Text _txtTimePostfix;
        
        [SerializeField]
        private TabBarComponent _tabBar;
        [SerializeField]
        private ShaderSwitcher _swTimePlane;

        /// <summary>
        /// Subscriptions go straight to the tab bar, so handlers receive its selected index; index
        /// 0 is the info tab.
        /// </summary>
        public event Action<int> TabChangedEvent
        {
            add { _tabBar.TabChangedEvent += value;}
            remove { _tabBar.TabChangedEvent -= value;}
        }

        private void Awake()
        {
            // UIUtils.FindAndSet fills _tabBar from this GameObject.
            UIUtils.FindAndSet(ref _tabBar, gameObject);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            AddContainer(InfoTab);
            AddContainer(RatingsTab);
            // Every time the window is enabled it opens on the info tab.
            _tabBar.SelectedTabIndex = 0;
        }

        protected override void OnApplyModel(CompetitionItemModel model)
        {
            base.OnApplyModel(model);
            if (model == null)
            {
                return;
            }

            TitleLabel = model.Name;
            _swTimePlane.Switch(model.Status == CompetitionStatus.Completed);
        }

        protected override void OnModelChanged(CompetitionItemModel model)
        {
            _txtTime.text = model.LabelRemainingTime;
            _txtTimePostfix.text = model.TimePostfixDetails;
        }

        public override System.Collections.Generic.IEnumerable<ALocalizedField> LocalizedFields
        {
            // Includes inactive children, so texts on hidden tabs are localized as well.
            get { return this.GetComponentsInChildren<ALocalizedField>(true); }
        }
    }
}
