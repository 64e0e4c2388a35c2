/*
 * Base for tutorial guide steps. It adds the injected guide, window, localization and UI-link
 * services and logs success or cancellation to the Guide channel. Children added through AddAction
 * also go into a local queue, so Dispose can dispose them together with this action. Helpers
 * return the mediator or view of the currently open window, cast to the requested type.
 */
using System.Collections.Generic;

using MVC;

using Pirates.Managers.Actions;
using Pirates.UI.Mediators;
using Pirates.UI.Views;

using Injection;


namespace Pirates.Managers {
    public abstract class GuideAction : ActionBase {
        
        [Injection.Inject]
        protected GuideManager _guideManager;
        [Injection.Inject]
        protected IWindowsManager _windowsManager;
        [Injection.Inject]
        protected LocalizationManager _localizationManager;
        [Injection.Inject]
        protected UILinkStorageManager _uiLinkStorageManager;
        [Injection.Inject]
        protected Injection.IInject _inject;
        [Injection.Inject]
        private GameStateManager _gameStateManager;

        private readonly Queue<ActionBase> _actions;

        public GuideAction() {
            _actions = new Queue<ActionBase>();
        }

        public override void Dispose() {
            base.Dispose();
            // A child guide action that was never injected gets injected before its Dispose, so
            // its own Dispose finds the injected managers it unsubscribes from.
            foreach (var action in _actions) {
                if (action is GuideAction && (action as GuideAction)._inject == null) {
                    _inject.Inject(action);
                }

                action.Dispose();
            }

            _actions.Clear();
        }
        
        public void AddAction(ActionBase child) {
            base.AddAction(child);
            _actions.Enqueue(child);
        }

        protected override void SuccessCompleteHandler() {
            base.SuccessCompleteHandler();
            Log.Info(Channel.Guide, "Success " + this);
        }

        protected override void CancelCompleteHandler() {
            base.CancelCompleteHandler();
            Log.Info(Channel.Guide, "Fault " + this);
        }

        /// <summary>
        /// Returns null when no window is open, or when the open window's mediator is not a T.
        /// Reading the mediator goes through the concrete WindowsManager.
        /// </summary>
        protected T GetCurrentOpenedMediator<T>() where T : BaseWindowMediator {
            if (WindowId.UNDEFINED == _windowsManager.CurrentWindow) {
                return null;
            }
            return ((WindowsManager)_windowsManager).CurrentWindowMediator as T;
        }

        protected T GetCurrentOpenedView<T>() where T : BaseWindowView {
            if (WindowId.UNDEFINED == _windowsManager.CurrentWindow) {
                return null;
            }
            return GetCurrentOpenedMediator<BaseWindowMediator>().View as T;
        }

        public override string ToString() {
            return GetType().Name;
        }
    }
}
