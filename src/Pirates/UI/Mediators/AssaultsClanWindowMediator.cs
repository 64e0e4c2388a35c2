/*
 * Keeps the clan assaults window in step with the clan's assault marches. Mediate creates and
 * injects an AssaultsClanWindowLogic and wires the view's clicks. ShowStart builds a fresh window
 * model, subscribes to the timer and march events, and fills the list at once; HideStart drops
 * those subscriptions again. A whole-list change rebuilds the model from the march manager, a
 * single-march change updates the matching row in place, and each timer tick refreshes every row's
 * progress through the logic object. Row clicks open the assaults window or queue a player-info
 * action.
 */
using System.Linq;

using Injection;
using Utilities;


using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;

using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Mediators
{
    public sealed class AssaultsClanWindowMediator : LocalizedWindowMediator<AssaultsClanWindowView>
    {
        [Inject]
        private IInject _inject;
        [Inject]
        private global::Managers.ITimer _timer;
        [Inject]
        private MapUserMarchManager _mapUserMarchManager;
        [Inject]
        private global::Managers.ActionManager _actionManager;

        private AssaultsClanWindowModel _model;
        private AssaultsClanWindowLogic _logic;

        public AssaultsClanWindowMediator()
        {
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _logic = new AssaultsClanWindowLogic();

            // The logic object is created here rather than injected, so its dependencies must be
            // filled before any UpdateAssault call; ShowStart's first list fill depends on Mediate
            // having run.
            _inject.Inject(_logic);

            Target.ITEM_CLICK += OnItemClicked;
            Target.BTN_INFO_CLICK += OnBtnInfoClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ITEM_CLICK -= OnItemClicked;
            Target.BTN_INFO_CLICK -= OnBtnInfoClicked;
            _mapUserMarchManager.ClanAssaults.MARCHES_CHANGED -= OnMarchesChanged;
            _mapUserMarchManager.ClanAssaults.MARCH_CHANGED -= OnMarchChanged;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // A new model on every show means rows from an earlier showing are not reused;
            // OnMarchChanged and OnTimerTick work on whichever model this call created.
            _model = new AssaultsClanWindowModel();
            _timer.TICK += OnTimerTick;
            _mapUserMarchManager.ClanAssaults.MARCHES_CHANGED += OnMarchesChanged;
            _mapUserMarchManager.ClanAssaults.MARCH_CHANGED += OnMarchChanged;

            // Fills the list immediately instead of waiting for the first MARCHES_CHANGED event.
            OnMarchesChanged();
        }

        public override void HideStart()
        {
            base.HideStart();

            // The timer and the march events are unsubscribed on hide.
            _timer.TICK -= OnTimerTick;
            _mapUserMarchManager.ClanAssaults.MARCHES_CHANGED -= OnMarchesChanged;
            _mapUserMarchManager.ClanAssaults.MARCH_CHANGED -= OnMarchChanged;
        }

        private void OnMarchChanged(Map.AssaultClanData data)
        {
            // Rows are matched by Info.Id; an update for a march that has no row in the current
            // list is ignored.
            var marchModel = _model.Assaults.FirstOrDefault(temp => temp.Info.Id.Equals(data.Id));

            if (marchModel != null)
            {
                _logic.UpdateAssault(marchModel, data);
            }
        }

        private void OnMarchesChanged()
        {
            _model.Assaults.Clear();

            var assaults = _mapUserMarchManager.ClanAssaults.GetAllAssaults();

            // SortBy orders the fetched assaults by CreatedTime before they become rows, so the
            // row order follows creation time.
            assaults.SortBy(temp => temp.CreatedTime);

            _model.Assaults.AddRange(assaults.ConvertAll(ConvertAssault));

            Target.Model = _model;
        }

        private AssaultClanModel ConvertAssault(AssaultClanData clanData)
        {
            var model = new AssaultClanModel();

            _logic.UpdateAssault(model, clanData);

            return model;
        }

        private void OnTimerTick()
        {
            foreach (var march in _model.Assaults)
            {
                // Only progress is refreshed per tick; the other row fields change through
                // UpdateAssault.
                _logic.UpdateAssaultProgress(march);
            }
        }

        private void OnItemClicked(AssaultClanModel clanModel)
        {
            // The clicked row's model is passed on inside AssaultsWindowData, so the opened window
            // gets the same instance that is held in _model.
            _windowManager.Open(true, Pirates.Managers.WindowId.ASSAULTS, new AssaultsWindowData(clanModel));
        }
        
        private void OnBtnInfoClicked(int userId)
        {
            _actionManager.AddAction(new ActionOpenPlayerInfo(userId));
        }
    }
}
