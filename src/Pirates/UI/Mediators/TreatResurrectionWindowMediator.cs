/*
 * Runs a two-tab window that switches between a heal panel and a resurrection panel, each driven
 * by its own child mediator. Mediate wires the view's tab clicks and creates, injects and binds
 * both children. UnMediate undoes this and so must follow Mediate. _selectedTab records the
 * visible tab: a click switches panels only when the tab changes, ShowEnd sets the tab from the
 * window data, and HideEnd hides both panels.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using UI.Windows;
using UnityEngine;
using CommonData = Common.Data;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class TreatResurrectionWindowMediator : BaseWindowMediator<TreatResurrectionWindowView>
    {
        [Inject]
        IInjector _injector;
        [Inject]
        LocalizationManager _localizationManager;

        TreatWindowMediator _treatMediator;
        ResurrectWindowMediator _resurrectionMediator;

        /// <summary>
        /// Reset to UNDEFINE in HideEnd, so the first tab click after a hide always counts as a
        /// change.
        /// </summary>
        TreatResurrestionTab _selectedTab;

        public TreatResurrectionWindowMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.Initialize();
            Target.TREAT_CLICK += OnTreatClick;
            Target.RESURRECTION_CLICK += OnResurrectionClick;

            _treatMediator = new TreatWindowMediator();
            _resurrectionMediator = new ResurrectWindowMediator();

            // Each child is injected before its Mediate call so its [Inject] fields are filled
            // when it binds to its view.
            _injector.Inject(_treatMediator);
            _injector.Inject(_resurrectionMediator);

            _treatMediator.Mediate(Target.TreatView);
            _resurrectionMediator.Mediate(Target.ResurrectionView);
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.TREAT_CLICK -= OnTreatClick;
            Target.RESURRECTION_CLICK -= OnResurrectionClick;

            _treatMediator.Unmediate();
            _resurrectionMediator.Unmediate();
        }

        private void OnTreatClick()
        {
            // Clicking the tab already shown does nothing, so the visible panel is not hidden and
            // shown again, which for the heal panel would empty its queue.
            if (_selectedTab != TreatResurrestionTab.TREAT)
            {
                _resurrectionMediator.Hide();
                // No units are passed, so the heal panel takes no preselection and may refill only
                // from a running treatment.
                _treatMediator.Show(null);

				_selectedTab = TreatResurrestionTab.TREAT;
            }
        }

        private void OnResurrectionClick()
        {
            if(_selectedTab != TreatResurrestionTab.RESURRECTION)
            {
                _resurrectionMediator.Show(null);
                _treatMediator.Hide();

				_selectedTab = TreatResurrestionTab.RESURRECTION;
			}
        }

        /// <summary>
        /// Window data chooses the tab and any preselected units. With no data the heal tab is
        /// selected, and the tab click that SelectTab raises shows it with no preselected units.
        /// </summary>
        public override void ShowEnd()
        {
            base.ShowEnd();

            TreatResurrectionWindowData windowData = (TreatResurrectionWindowData)Data;

            Target.TitleLabel = _localizationManager.Get("recovery_unit");
            Target.SetTreatTabText(_localizationManager.Get("unit_heal"));
            Target.SetResurrectionTabText(_localizationManager.Get("unit_resurrection"));

            if (windowData != null)
            {
                if(windowData.Tab == TreatResurrestionTab.TREAT)
                {
					_selectedTab = TreatResurrestionTab.TREAT;

                    Target.SelectTab(TreatResurrestionTab.TREAT);
                    _resurrectionMediator.Hide();
                    // Units from the window data preselect the chosen panel.
                    _treatMediator.Show(windowData.UnitChain);
                }
                else if (windowData.Tab == TreatResurrestionTab.RESURRECTION)
                {
					_selectedTab = TreatResurrestionTab.RESURRECTION;

					Target.SelectTab(TreatResurrestionTab.RESURRECTION);
                    _resurrectionMediator.Show(windowData.UnitChain);
                    _treatMediator.Hide();
                }
            }
            else
            {
                Target.SelectTab(TreatResurrestionTab.TREAT);
            }
        }

        public override void HideEnd()
        {
            base.HideEnd();
			
			_selectedTab = TreatResurrestionTab.UNDEFINE;

			// Both panels are hidden, so each drops its subscriptions and the heal panel empties
			// its queue.
			_treatMediator.Hide();
            _resurrectionMediator.Hide();
        }
    }
}
