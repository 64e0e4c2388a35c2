/*
 * Links the active-fights HUD button to the list of running fights. Mediate subscribes to the
 * view's FIGHTS click, to the fights manager's CHANGED event and to window show and hide events,
 * then draws the current count; UnMediate removes the same handlers and drops the state list. A
 * click opens the active-fights window. On each window change the button is hidden while a
 * full-screen window is open, but only when the current game state matches one of the states
 * registered for this mediator type.
 */
using Injection;
using Managers;
using MVC;
using MVC.HUD;
using MVC.Mediator;
using Pirates.Managers;
using Pirates.UI.Views;
using System.Linq;

namespace Pirates.UI.Mediators
{
    public class HUDBattleActiveMediator : IHUDMediator<HUDBattleActiveView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private ActiveFightsManager _activeFightManager;

        [Inject]
        private HUDMediatorManager _hudMediatorManager;

        [Inject]
        private GameStateManager _stateManager;

        private State[] _stateList;

        public HUDBattleActiveView Target { get; set; }

        public void Dispose() { }

        public void Mediate(object value)
        {
            Target.FIGHTS += Target_FIGHTS;

            _activeFightManager.CHANGED += UpdateView;

            UpdateView();

            // A snapshot of the states registered for this mediator type, taken on each Mediate;
            // OnWindowsManagerChange tests the current game state against it.
            _stateList = _hudMediatorManager.GetStates(GetType()).ToArray();

            _windowsManager.HIDE += OnWindowsManagerChange;
            _windowsManager.WINDOW_DISPLAYED += OnWindowsManagerChange;
        }

        public void UnMediate()
        {
            Target.FIGHTS -= Target_FIGHTS;

            _activeFightManager.CHANGED -= UpdateView;

            _windowsManager.HIDE -= OnWindowsManagerChange;
            _windowsManager.WINDOW_DISPLAYED -= OnWindowsManagerChange;

            _stateList = null;
        }

        private void UpdateView()
        {
            Target.Count = _activeFightManager.Count;
            // Count controls the number bubble, and Active hides the whole button once the manager
            // reports no fights.
            Target.Active = !_activeFightManager.IsEmpty;
        }

        private void Target_FIGHTS()
        {
            _windowsManager.Open(WindowId.ACTIVE_FIGHTS, new FightsActiveWindowData());
        }

        private void OnWindowsManagerChange(WindowId id)
        {
            if (_stateList != null && _stateList.Any(s => s.Any(_stateManager.Current)))
            {
                Target.gameObject.SetActive(!_windowsManager.IsFullScreenOpened);
            }
        }
    }
}
