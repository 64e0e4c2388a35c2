/*
 * Drives the event info pop-up. On show it hands the event model from the window data to the view,
 * picks a title and subscribes to the shared timer so the remaining time refreshes on every tick.
 * Mediate creates an EventsWindowLogic and injects it before any tick can use it. Ticks stop on
 * hide. The pop-up closes when the event's end time passes, or when the user picks an action,
 * which may also open the matching window.
 */
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class EventBonusInfoPopUpMediator : LocalizedWindowMediator<EventBonusInfoPopUpView>
    {
        private EventBonusInfoWindowData WindowData { get { return Data as EventBonusInfoWindowData; } }

        [Inject]
        private IInject _inject;

        [Inject]
        private ITimer _timer;

        private EventsWindowLogic _logic;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _logic = new EventsWindowLogic();
            // The logic object is built here rather than injected, so its own [Inject] fields must
            // be filled before OnTimerTick calls into it.
            _inject.Inject(_logic);

            Target.EVENT_ACTION_CLICK += TargetOnEventActionClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.EVENT_ACTION_CLICK -= TargetOnEventActionClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.Model = WindowData.Event;
            // An event with no buff gets the "monsters" title key; any buffed event gets the "bns"
            // key.
            Target.TitleLabel = WindowData.Event.Info.Buff == null ? _localizationManager.Get("monsters") : _localizationManager.Get("bns");

            _timer.TICK += OnTimerTick;
        }

        public override void HideStart()
        {
            base.HideStart();

            _timer.TICK -= OnTimerTick;
        }

        private void OnTimerTick()
        {
            // UpdateEventProgress refreshes the label and returns false once EndTime minus now is
            // no longer positive, so the pop-up closes itself when the event ends.
            if (false == _logic.UpdateEventProgress(WindowData.Event))
            {
                Close(false);
            }
        }

        private void TargetOnEventActionClick(EventItemType eventItemType)
        {
            // Every action type other than None closes this pop-up first; None leaves it open.
            if (EventItemType.None != eventItemType)
            {
                Close(false);
            }

            // Any type not listed, None included, opens no other window.
            switch (eventItemType)
            {
                case EventItemType.Researches:
                    _windowManager.Open(true, WindowId.RESEARCH_WINDOW, null);
                    break;
                case EventItemType.CreateUnits:
                    _windowManager.Open(true, WindowId.SELECT_FOR_CREATE_TROOPS, null);
                    break;
                case EventItemType.ResurrectUnits:
                    _windowManager.Open(true, WindowId.TREAT_RESURRECTION, new TreatResurrectionWindowData(TreatResurrestionTab.RESURRECTION));
                    break;
            }
        }
    }
}
