/*
 * Mediator that connects a HUDMapWorldView's events to the map managers. Entering an archipelago,
 * or returning to the home one, opens it in MapManager and switches MapWorldManager to that
 * server. Go-home navigates to the user's server, navigate-to opens the archipelago search window,
 * and exit closes the map. Mediate subscribes all five handlers and UnMediate removes them, so
 * Target must be set before either call.
 */
using System;
using Injection;
using Map;
using Pirates.Managers;
using MVC.HUD;

namespace Pirates.UI {
    public class HUDMapWorldMediator : System.IDisposable, MVC.Mediator.IMediator, IHUDMediator<HUDMapWorldView> {
        #region IMediator

        public void Mediate(object value) {
            Target.ENTER                += TargetOnEnter;
            Target.EXIT                 += TargetOnExit;
            Target.GO_HOME              += TargetOnGoHome;
            Target.NAVIGATE_TO          += TargetOnNavigateTo;
            Target.TO_HOME_ARCHIPELAGO  += TargetOnToHomeArchipelago;
        }

        /// <summary>
        /// Same steps as TargetOnEnter, but for the user's own server and with true as
        /// OpenArchipelago's second argument.
        /// </summary>
        void TargetOnToHomeArchipelago()
        {
            _mapManager.OpenArchipelago( _mapManager.UserServerId, true );
            _mapWorldManager.Change( _mapManager.UserServerId, false );
        }

        void TargetOnNavigateTo() { _windowsManager.Open( WindowId.MAP_SEARCH_ARCHIPELAGO ); }

        void TargetOnGoHome() { _mapManager.NavigateTo( _mapManager.UserServerId, false ); }

        void TargetOnExit() { _mapManager.Close(); }

        /// <summary>
        /// The int carried by the view's ENTER event is used as the server id for both managers.
        /// </summary>
        void TargetOnEnter( int serverId ) {
            _mapManager.OpenArchipelago( serverId, false );
            _mapWorldManager.Change( serverId, false );
        }

        public void UnMediate() {
            Target.ENTER               -= TargetOnEnter;
            Target.EXIT                -= TargetOnExit;
            Target.GO_HOME             -= TargetOnGoHome;
            Target.NAVIGATE_TO         -= TargetOnNavigateTo;
            Target.TO_HOME_ARCHIPELAGO -= TargetOnToHomeArchipelago;
        }

        #endregion

        #region IHUDMediator

        /// <summary>
        /// Must be assigned before Mediate runs, because Mediate dereferences it right away.
        /// </summary>
        public HUDMapWorldView Target { get; set; }

        #endregion

        #region IDisposable

        public void Dispose() { }

        #endregion

        [Inject] MapManager    _mapManager;
        [Inject] IWindowsManager _windowsManager;
        [Inject] MapArchipelagoManager _archipelagoManager;
        [Inject] LocalizationManager    _localization;
        [Inject] MapWorldManager      _mapWorldManager;
    }
}
