/*
 * Coordinates signing in to the platform game service with binding that account to the game's
 * server profile. A subclass supplies _playServiceManager before calling the base Initialize.
 * Authenticate starts a sign-in, and AuthenticateHandler reacts to its success by asking
 * BindGameServiceId to send a bind request. ParseBind takes the server's answer and, by the stored
 * target, saves the link, recovers another profile or asks the player through a window.
 * _authTarget, _waitAuth and _playServiceSummary carry state across these asynchronous steps, so
 * the confirm and cancel handlers act on whatever the last calls stored.
 */
using Injection;
using Pirates;
using Net;
using Net.Summary;
using Pirates.Types;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Pirates.Managers;
using Pirates.Actions.Auth;
using Pirates.UI.Windows;
using Locations;
using Map;
using Assets.Scripts.Types;

namespace Integration
{
    public abstract class PlayServiceBase : Managers.Manager
    {
        [Inject]
        protected ServerRequest _serverRequest;
        [Inject]
        protected LocationModel _locationModel;
        [Inject]
        protected PlayerProfile _playerProfile;
        [Inject]
        Managers.ServerTimeManager _serverTimeManager;
        [Inject]
        protected LocalizationManager _localizationManager;
        [Inject]
        protected AuthManager _serverAuthManager;
        [Inject]
        NetConnection _netConnection;
        [Inject]
        protected Managers.ActionManager _actionManager;
        [Inject]
        PreloaderTrackerManager _preloaderTrackerManager;
        [Inject]
        protected IWindowsManager _windowsManager;
        [Inject]
        MapManager _mapManager;
        [Inject]
        AchievementManager _achievementManager;
        [Inject]
        protected LinkedPlatformManager _linkedManager;

        /// <summary>
        /// Platform service chosen by the subclass. When it is null, the accessors return null or
        /// false and Authenticate and SignOut do nothing.
        /// </summary>
        protected IPlayService _playServiceManager;
        protected PlayServiceBindedSummary _playServiceSummary;
        protected AuthTargetType _authTarget;
        /// <summary>
        /// True between Authenticate and the first success or error callback; events the service
        /// raises without a pending request are ignored.
        /// </summary>
        protected bool _waitAuth = false;
        protected bool _isForce = false;

        protected OneListener _authenticateChange = new OneListener();
        protected OneListener _errorListener = new OneListener();
        protected OneListener _successListener = new OneListener();

        public event System.Action AUTHENTICATE_CHANGE
        {
            add { _authenticateChange.Add(value); }
            remove { _authenticateChange.Remove(value); }
        }

        public event System.Action AUTHENTICATE_ERROR
        {
            add { _errorListener.Add(value); }
            remove { _errorListener.Remove(value); }
        }

        public event System.Action SUCCESS
        {
            add { _successListener.Add(value); }
            remove { _successListener.Remove(value); }
        }

        protected override void Initialize()
        {
            // Subscribes before the service's Initialize, so events raised during start-up already
            // reach the handlers, which ignore them unless a request is pending.
            if (_playServiceManager != null){
                _playServiceManager.AUTHENTICATE_CHANGE += AuthenticateHandler;
                _playServiceManager.AUTHENTICATE_ERROR += AuthenticateErrorHandler;
                _playServiceManager.Initialize();
            }
        }


        public void Authenticate(AuthTargetType authTarget)
        {
            _authTarget = authTarget;
            if (_playServiceManager != null){
                _waitAuth = true;
                // Any previous identity is dropped before each request. AuthenticateHandler sets
                // IgnoreTimeoutExit back to false.
                _playServiceManager.SignOut();
                _playServiceManager.Authenticate(authTarget);
                Constants.Configuration.IgnoreTimeoutExit = true;
            }
        }

        public void SignOut()
        {
            if (_playServiceManager != null){
                _playServiceManager.SignOut();
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return _playServiceManager != null && _playServiceManager.IsAuthenticated;
            }
        }

        public string PlayerId
        {
            get
            {
                if (_playServiceManager == null){
                    return null;
                }
                return _playServiceManager.PlayerId;
            }
        }

        public string PlayerName
        {
            get{
                if (_playServiceManager == null){
                    return null;
                }
                return _playServiceManager.PlayerName;
            }
        }

        public string Token
        {
            get
            {
                if (_playServiceManager == null){
                    return null;
                }
                return _playServiceManager.AuthToken;
            }
        }

        public IPlayService PlayServiceManager
        {
            get { return _playServiceManager; }
        }

        public void ParseBind(PlayServiceBindedSummary summary)
        {
            UnityEngine.Debug.Log("ParseBind");
            _playServiceSummary = summary;

            // A missing summary signs out, so the unfinished link leaves no stored identity
            // behind.
            if (summary == null){
                UnityEngine.Debug.Log("[PlayServiceManager] ParseBind error = summary is null");
                SignOut();
                return;
            }

            // Only SAVE and RECOVERY act on the answer; for other targets the summary is just
            // kept.
            if (_authTarget == AuthTargetType.SAVE){
                CompareSave(summary);
            }else if (_authTarget == AuthTargetType.RECOVERY){
                CompareRecovery(summary);
            }
        }

        private void CompareSave(PlayServiceBindedSummary summary)
        {
            UnityEngine.Debug.Log("CompareSave");
            // No account on the server, or one owned by this player, lets the link be saved. For
            // example, a userKey equal to the local UserId counts as success, while any other
            // userKey asks the player whether to overwrite.
            if (summary.userAuthInfo == null || summary.userAuthInfo.userKey == _playerProfile.PlayerInfo.UserId){
                UnityEngine.Debug.Log("Equals");
                ShowSuccessSave();
                // Facebook summaries set FacebookLinked; every other platform id sets
                // PlayServiceLinked.
                if (summary.platformId == PlatformId.FACEBOOK){
                    _linkedManager.FacebookLinked = true;
                }else{
                    _linkedManager.PlayServiceLinked = true;
                }
                if (_linkedManager.FirstLinkDate == 0)
                {
                    // Multiplies Now by 86400 (seconds in a day) and truncates; for example, a Now
                    // of 2.5 gives 216000.
                    _linkedManager.FirstLinkDate = (long)(_serverTimeManager.Now * 86400d);
                }
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                    _achievementManager.Reload();
                }
                _successListener.Invoke();
            }else{
                UnityEngine.Debug.Log("Different");
                _windowsManager.Open(WindowId.AUTH_LINK_REPLACE, new AuthLinkReplaceWindowData(summary, ConfirmRewriteHandler, CancelBindHandler));
            }
        }

        private void CompareRecovery(PlayServiceBindedSummary summary)
        {
            UnityEngine.Debug.Log("CompareRecovery");
            // Three outcomes: no stored auth for the account shows a notice, the same player shows
            // a warning, and a different player gets an offer to load that profile.
            if (summary.userAuthInfo == null || summary.userAuthInfo.authKey == null){
                ConfirmationWindowData data = new ConfirmationWindowData("recovery_no_base_up", "recovery_no_base", null, null, false);
                data.OkButtonText = UIText.Close;
                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data);
            }else if (summary.userAuthInfo.userKey == _playerProfile.PlayerInfo.UserId){
                ConfirmationWindowData data = new ConfirmationWindowData("warning", "recovery_same_base", null, null, false);
                data.OkButtonText = UIText.Close;
                _windowsManager.Open(WindowId.CONFIRMATION_WINDOW, data);
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                    _achievementManager.Reload();
                }
            }else{
                _windowsManager.Open(WindowId.AUTH_FOUND_BASE, new AuthFoundBaseWindowData(summary, ConfirmLoadHandler, CancelBindHandler));
            }
        }

        protected virtual void BindGameServiceId(bool force = false)
        {
            _isForce = force;
        }

        private void AuthenticateHandler()
        {
            UnityEngine.Debug.Log("AuthenticateHandler, _waitAuth = " + _waitAuth);
            Constants.Configuration.IgnoreTimeoutExit = false;
            if (_playServiceManager == null){
                return;
            }
            if (_waitAuth){
                _waitAuth = false;
                // SAVE and RECOVERY continue with a server bind request; AUTH is confirmed at once
                // with SaveAuth.
                if (_authTarget == AuthTargetType.SAVE || _authTarget == AuthTargetType.RECOVERY){
                    BindGameServiceId();
                }
                if (_authTarget == AuthTargetType.AUTH){
                    _playServiceManager.SaveAuth();
                }
                _authenticateChange.Invoke();
            }
        }

        private void AuthenticateErrorHandler()
        {
            UnityEngine.Debug.Log("AuthenticateErrorHandler, _waitAuth = " + _waitAuth);
            if (_waitAuth){
                _waitAuth = false;
                // Only the linking targets queue the failure action, but every waiting target
                // raises AUTHENTICATE_ERROR.
                if (_authTarget == AuthTargetType.SAVE || _authTarget == AuthTargetType.RECOVERY){
                    _actionManager.AddAction(new ActionAuthFail());
                }
                _errorListener.Invoke();
            }
        }

        private void ConfirmRewriteHandler()
        {
            UnityEngine.Debug.Log("ConfirmRewriteHandler");
            // Acts only if the target is still SAVE, since a later Authenticate may have replaced
            // it after the window opened; the bind is then resent with force set.
            if (_authTarget != AuthTargetType.SAVE){
                return;
            }
            BindGameServiceId(true);
            _playServiceManager.SaveAuth();
        }

        private void ConfirmLoadHandler()
        {
            UnityEngine.Debug.Log("ConfirmLoadHandler");
            if (_authTarget != AuthTargetType.RECOVERY){
                return;
            }
            // The recovered auth is saved first, and windows, preloader tracking and the map are
            // reset, so the reconnect at the end runs only after the stored auth has been
            // replaced.
            if (_locationModel){
                _locationModel.Invalidate();
            }
            // Uses the summary stored by ParseBind; this handler is passed only to the window that
            // CompareRecovery opens when userAuthInfo and its authKey exist.
            UserAuthInfoSummary authDataSummary = _playServiceSummary.userAuthInfo;
            _serverAuthManager.SaveAuth(new Auth(){AuthKey = authDataSummary.authKey, TimeStamp = authDataSummary.authTS, UserKey = authDataSummary.userKey});
            _successListener.Invoke();
            _windowsManager.CloseAll();
            _preloaderTrackerManager.Reload();
            _mapManager.Close();
            UnityEngine.Debug.Log("[PlayServiceBase][ConfirmLoadHandler] reconnect");
            _netConnection.Reconnect();
            _playServiceManager.SaveAuth();
        }

        private void CancelBindHandler()
        {
            UnityEngine.Debug.Log("CancelBindHandler");
            // Cancelling either window drops the platform identity and notifies the service.
            SignOut();
            _playServiceManager.CancelAuth();
        }


        /// <summary>
        /// Subclasses may override this to change how a successful save is announced.
        /// </summary>
        protected virtual void ShowSuccessSave()
        {
            _actionManager.AddAction(new ActionAuthCompleted(_playServiceManager.AuthServiceType));
        }
    }
}
