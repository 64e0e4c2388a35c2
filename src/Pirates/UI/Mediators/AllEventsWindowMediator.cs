/*
 * Drives the all-events window by turning the competition manager's events and competitions into
 * item models, keeping them in an AllEventsWindowModel and pushing them to the view. Mediate
 * builds the shared EventsWindowLogic and model, and it must run before ShowStart, whose handlers
 * use both. While the window is shown, manager change events and the timer tick refresh the lists.
 * Each tick advances progress on every item and rebuilds a list when the logic reports a change.
 * Clicks on view rows come back here to open info or detail windows.
 */
using Utilities;
namespace Pirates.UI.Mediators {
    using System.Linq;
    using Injection;
    using Managers;
    using Models;
    using Utilities;
    using Views;
    using Windows;

    public sealed class AllEventsWindowMediator : LocalizedWindowMediator<AllEventsWindowView> {
        [Inject]
        private IInject _inject;
        
        [Inject]
        private CompetitionManager _competitionManager;
        
        [Inject]
        private global::Managers.ITimer _timer;
        
        [Inject]
        private global::Net.ServerRequest _serverRequest;

        /// <summary>
        /// Converts source data into item models and updates their progress. It is created per
        /// mediation and gets its dependencies through _inject, so it must be injected before first
        /// use.
        /// </summary>
        private EventsWindowLogic _logic;
        private AllEventsWindowModel _model;

        /// <summary>
        /// Number of event models at the last rebuild. OnTimerTick compares it with how many events
        /// still report progress to decide whether to rebuild.
        /// </summary>
        private int _activeEvents;

        public override void Mediate(object value) {
            base.Mediate(value);
            
            _logic = new EventsWindowLogic();
            _inject.Inject(_logic);
            
            _model = new AllEventsWindowModel();

            // View click events stay subscribed for the whole mediation, unlike manager and timer
            // events, which only live between ShowStart and HideStart.
            Target.ON_INFO_COMPETITION_CLICK += OnInfoCompetitionClick;
            Target.ON_INFO_EVENT_CLICK += OnInfoEventClick;
        }

        public override void UnMediate() {
            base.UnMediate();
            
            Target.ON_INFO_COMPETITION_CLICK -= OnInfoCompetitionClick;
            Target.ON_INFO_EVENT_CLICK -= OnInfoEventClick;
        }
        
        public override void ShowStart() {
            base.ShowStart();
            _competitionManager.COMPETITIONS_CHANGED += OnCompetitionsChanged;
            _competitionManager.EVENTS_CHANGED += OnEventsChanged;
            
            // Fills the view from what the manager already holds, without waiting for the server
            // request below.
            OnEventsChanged();
            OnCompetitionsChanged();
            
            // The subscriptions above are added before this request, so any change the manager
            // raises afterwards reaches the handlers.
            _serverRequest.competitionsGet();

            _timer.TICK += OnTimerTick;
        }

        public override void HideStart() {
            // Drops the manager and timer subscriptions so a hidden window does no refresh work;
            // ShowStart adds them again.
            base.HideStart();
            _competitionManager.COMPETITIONS_CHANGED -= OnCompetitionsChanged;
            _competitionManager.EVENTS_CHANGED -= OnEventsChanged;
           
            _timer.TICK -= OnTimerTick;
        }

        private void OnEventsChanged() {
            // Clears and then refills the shared Events list. A null result from the manager
            // leaves the list empty, and the view is still updated, which clears its rows.
            _model.Events.Clear();
            var events = _competitionManager.GetAllEvents();
            if (events != null)
            {
                foreach (var e in events)
                {
                    _model.Events.Add(ConvertEvent(e));
                }

                _model.Events.SortBy(temp => temp.Info.EndTime);
            }

            Target.SetEventsData(_model.Events);
            // Resets the baseline for OnTimerTick to the full list size.
            _activeEvents = _model.Events.Count;
        }

        private void OnCompetitionsChanged() {
            _model.ActiveCompetitions.Clear();
            _model.CompletedCompetitions.Clear();
            _model.WaitingCompetitions.Clear();
            var competitionList = _competitionManager.GetAllCompetitions();
            var convertedCompetitions = new System.Collections.Generic.List<CompetitionItemModel>();
            if (competitionList != null) {
                // Ordered by Id before conversion, so each status list keeps Id order.
                competitionList.SortBy(temp => temp.Id);
                convertedCompetitions.AddRange(competitionList.ConvertAll(ConvertCompetition));
            }
            // Split by the converted model's Status. A model with any other status goes into none
            // of the three lists and is not shown.
            _model.ActiveCompetitions.AddRange(convertedCompetitions.Where(temp => temp.Status == CompetitionStatus.Active));
            _model.WaitingCompetitions.AddRange(convertedCompetitions.Where(temp => temp.Status == CompetitionStatus.Waiting));
            _model.CompletedCompetitions.AddRange(convertedCompetitions.Where(temp => temp.Status == CompetitionStatus.Completed));
            
            Target.SetCompetitionsData(_model.ActiveCompetitions, _model.WaitingCompetitions, _model.CompletedCompetitions);
        }

        private EventItemModel ConvertEvent(EventItemData data) {
            var model = new EventItemModel();
            _logic.UpdateEvent(model, data);
            return model;
        }

        private CompetitionItemModel ConvertCompetition(CompetitionItemData data) {
            var model = new CompetitionItemModel();
            _logic.UpdateCompetition(model, data);
            return model;
        }

        private void OnTimerTick() {
            // Counts the events for which UpdateEventProgress returns true; the event list is
            // rebuilt if that count differs from _activeEvents. Example: 4 events at the last
            // rebuild and one now returns false, so 3 != 4 and OnEventsChanged runs.
            var activeEvents = 0;
            foreach (var eventModel in _model.Events) {
                if (_logic.UpdateEventProgress(eventModel)) {
                    activeEvents++;
                }
            }

            // Set when UpdateCompetitionProgress returns false for any competition in any of the
            // three lists; a single one is enough to rebuild all three.
            var isCompetitionTag = false;

            foreach (var compModel in _model.ActiveCompetitions) {
                if (!_logic.UpdateCompetitionProgress(compModel)) {
                    isCompetitionTag = true;
                }
            }

            foreach (var compModel in _model.WaitingCompetitions) {
                if (!_logic.UpdateCompetitionProgress(compModel)) {
                    isCompetitionTag = true;
                }
            }

            foreach (var compModel in _model.CompletedCompetitions) {
                if (!_logic.UpdateCompetitionProgress(compModel)) {
                    isCompetitionTag = true;
                }
            }

            // Rebuilds run only after all loops finish, so no foreach is iterating a list while
            // OnEventsChanged or OnCompetitionsChanged clears it.
            if (activeEvents != _activeEvents) {
                OnEventsChanged();
            }

            if (isCompetitionTag) {
                OnCompetitionsChanged();
            }
        }
        
        private void OnInfoEventClick(EventItemModel model) {
            // Monster events get their own info window; every other type uses the general bonus
            // info window.
            var windowType = model.Type == EventItemType.Monster
                ? WindowId.EVENT_BONUS_MONSTER_INFO
                : WindowId.EVENT_BONUS_INFO;

            _windowManager.Open(windowType, new EventBonusInfoWindowData(model));
        }

        private void OnInfoCompetitionClick(CompetitionItemModel model) {
            // The details window is keyed by the ObjectId from the competition's source data.
            _windowManager.Open(true, WindowId.EVENT_DETAILS, new DetailEventWindowData(model.Info.ObjectId));
        }
    }
}
