/*
 * Fills the parameters section of the info/upgrade window for one building. Mediate injects and
 * initialises a factory owned by this container. SetData then asks that factory for a mediator for
 * each id in the record's InfoProgress and InfoText lists, matching on the building type and the
 * current game state. Each hit gets a new view row and is bound to it. Bound mediators are
 * tracked, so Unmediate, or a mediator's own ON_NEED_REMOVE event, can release them.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations;
using Pirates.InfoUpgradeWindow;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoUpgradeParametersContainerMediator
    {
        [Inject]
        IInject _inject;

        [Inject]
        MVC.IStateDispatcher _stateDispatcher;

        [Inject]
        LocalizationManager _localizationManager;

        InfoUpgradeParametersContainerView _view;
        LocationBuilding _currentBuilding;
        /// <summary>
        /// Owned by this container, so each container instance works with its own set of mediator
        /// instances.
        /// </summary>
        ProgressBarsMediatorFactory _progressBarsMediatorFactory = new ProgressBarsMediatorFactory();
        List<InfoUpgradeProgressBarBaseMediator> _pbMediatorCollection = new List<InfoUpgradeProgressBarBaseMediator>();
        List<InfoUpgardeTextMediatorBase> _tbMediatorCollection = new List<InfoUpgardeTextMediatorBase>();

        public void Mediate(InfoUpgradeParametersContainerView view)
        {
            _view = view;
            // Injection has to come before Initialize, because mapping injects each mediator
            // through the factory's _inject.
            _inject.Inject(_progressBarsMediatorFactory);
            _progressBarsMediatorFactory.Initialize();
        }

        public void Unmediate()
        {
            UnmediateProgressBars();
            UnmediateText();
            _view = null;
        }

        /// <summary>
        /// The section is filled only for a single building; when a non-empty selection array is
        /// passed, the section is hidden instead of filled.
        /// </summary>
        public void SetData(LocationBuilding currentBuilding, LocationBuilding[] buildings)
        {
            _currentBuilding = currentBuilding;
            // The building is stored even when nothing is drawn because the view or the building
            // is missing.
            if (_view == null || currentBuilding == null) return;

            _view.Clear();

            if (buildings == null || buildings.Length == 0)
            {
                _view.Show();
                AddProgressBars(currentBuilding.BuildingInfo.InfoProgress);
                AddText(currentBuilding.BuildingInfo.InfoText);
            }
            else
            {
                _view.Hide();
            }
        }

        void AddProgressBars(string[] ids)
        {
            foreach (string id in ids)
            {
                // An id with no entry matching this building type and state yields null and is
                // skipped without adding a row.
                InfoUpgradeProgressBarBaseMediator mediator = _progressBarsMediatorFactory.GetProgressBarMediator(id, _currentBuilding.Type.Value, _stateDispatcher.Current.Value);
                if (mediator != null)
                {
                    InfoUpgradeProgressBarBaseView view = _view.AddProgressBar();
                    if (view != null)
                    {
                        _pbMediatorCollection.Add(mediator);
                        // Mediate must come before SetBuilding, because some mediators, such as
                        // the health bar, draw nothing and subscribe to nothing without a view.
                        mediator.Mediate(view);
                        mediator.ON_NEED_REMOVE += OnProgressBarNeedRemove;
                        mediator.SetBuilding(_currentBuilding);
                    }
                }
            }
        }

        void AddText(string[] ids)
        {
            foreach (string id in ids)
            {
                InfoUpgardeTextMediatorBase mediator = _progressBarsMediatorFactory.GetTextMediator(id, _currentBuilding.Type.Value, _stateDispatcher.Current.Value);
                if (mediator != null)
                {
                    InfoUpgradeTextBaseView view = _view.Addtext();
                    if (view != null)
                    {
                        _tbMediatorCollection.Add(mediator);
                        mediator.Mediate(view);
                        mediator.ON_NEED_REMOVE += OnTextBarNeedRemove;
                        mediator.SetBuilding(_currentBuilding);
                    }
                }
            }
        }

        public void UnmediateProgressBars()
        {
            foreach (InfoUpgradeProgressBarBaseMediator m in _pbMediatorCollection)
            {
                m.Unmediate();
            }
            _pbMediatorCollection.Clear();
        }

        public void UnmediateText()
        {
            foreach (InfoUpgardeTextMediatorBase m in _tbMediatorCollection)
            {
                m.Unmediate();
            }
            _tbMediatorCollection.Clear();
        }

        void OnTextBarNeedRemove(InfoUpgardeTextMediatorBase removeMediator)
        {
            // Mediators that were already removed, or never added here, are ignored, so a repeated
            // event makes no further calls.
            if (_tbMediatorCollection.Contains(removeMediator))
            {
                _view.RemoveTextBar(removeMediator.View);
                removeMediator.Unmediate();
                _tbMediatorCollection.Remove(removeMediator);
            }
        }

        void OnProgressBarNeedRemove(InfoUpgradeProgressBarBaseMediator removeMediator)
        {
            if (_pbMediatorCollection.Contains(removeMediator))
            {
                _view.RemoveProgressBar(removeMediator.View);
                removeMediator.Unmediate();
                _pbMediatorCollection.Remove(removeMediator);
            }
        }

        public void Localize()
        {
            _view.SetTitleText(_localizationManager.Get("bldng_params"));
        }
    }
}
