/*
 * Shows the all-events window as four pooled lists of rows: events, and active, waiting and
 * completed competitions. Each Set call recycles the rows of its lists, binds one pooled row per
 * model, registers the row for localization and hides leftover rows. Row clicks are forwarded
 * through the window's own listeners and exposed as ON_INFO_EVENT_CLICK and
 * ON_INFO_COMPETITION_CLICK.
 */
using Utilities;
namespace Pirates.UI.Views {
    using System;
    using System.Collections.Generic;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public sealed class AllEventsWindowView : LocalizedWindowView {
        [SerializeField]
        private ComponentPoolFactory _eventsPoolFactory;

        [SerializeField]
        private ComponentPoolFactory _activeCompetitionsPoolFactory;
        
        [SerializeField]
        private ComponentPoolFactory _waitingCompetitionsPoolFactory;
        
        [SerializeField]
        private ComponentPoolFactory _completedCompetitionsPoolFactory;

        /// <summary>
        /// Window subscribers are held here rather than on each row, so they stay in place while
        /// rows are recycled.
        /// </summary>
        private readonly OneListener<EventItemModel> _onInfoEventClickListener =
            new OneListener<EventItemModel>();

        private readonly OneListener<CompetitionItemModel> _onInfoCompetitionClickListener =
            new OneListener<CompetitionItemModel>();

        public event Action<EventItemModel> ON_INFO_EVENT_CLICK {
            add => _onInfoEventClickListener.Add(value);
            remove => _onInfoEventClickListener.Remove(value);
        }

        public event Action<CompetitionItemModel> ON_INFO_COMPETITION_CLICK {
            add => _onInfoCompetitionClickListener.Add(value);
            remove => _onInfoCompetitionClickListener.Remove(value);
        }

        /// <summary>
        /// All three competition pools are reset together, so every call replaces all three groups.
        /// An empty list leaves its group with no visible rows.
        /// </summary>
        public void SetCompetitionsData(
            List<CompetitionItemModel> activeCompetitions,
            List<CompetitionItemModel> waitingCompetitions,
            List<CompetitionItemModel> completedCompetitions) {
            _activeCompetitionsPoolFactory.PutInstancesToPool();
            _waitingCompetitionsPoolFactory.PutInstancesToPool();
            _completedCompetitionsPoolFactory.PutInstancesToPool();
            foreach (var model in activeCompetitions) {
                var view = _activeCompetitionsPoolFactory.Get<CompetitionItemView>();
                // The row's click goes to the window listener's Invoke, so a subscriber receives
                // the clicked row's model.
                view.ON_INFO_CLICK += _onInfoCompetitionClickListener.Invoke;
                view.Model = model;
                AddLocalizedField(view);
            }

            foreach (var model in waitingCompetitions) {
                var view = _waitingCompetitionsPoolFactory.Get<CompetitionItemView>();
                view.ON_INFO_CLICK += _onInfoCompetitionClickListener.Invoke;
                view.Model = model;
                AddLocalizedField(view);
            }

            foreach (var model in completedCompetitions) {
                var view = _completedCompetitionsPoolFactory.Get<CompetitionItemView>();
                view.ON_INFO_CLICK += _onInfoCompetitionClickListener.Invoke;
                view.Model = model;
                AddLocalizedField(view);
            }

            // Runs after all rows are taken, so only instances not reused in this pass are hidden.
            // For example, 5 rows before and 3 models now leave 2 hidden.
            _activeCompetitionsPoolFactory.HideUnusedInstances();
            _waitingCompetitionsPoolFactory.HideUnusedInstances();
            _completedCompetitionsPoolFactory.HideUnusedInstances();
        }

        /// <summary>
        /// Same recycle, bind and hide pattern as SetCompetitionsData, applied to the single events
        /// pool.
        /// </summary>
        public void SetEventsData(List<EventItemModel> events) {
            _eventsPoolFactory.PutInstancesToPool();
            foreach (var model in events) {
                var view = _eventsPoolFactory.Get<EventItemView>();
                view.ON_INFO_CLICK += _onInfoEventClickListener.Invoke;
                view.Model = model;
                AddLocalizedField(view);
            }

            _eventsPoolFactory.HideUnusedInstances();
        }
    }
}
