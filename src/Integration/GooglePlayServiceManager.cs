/*
 * Android implementation of IPlayService built on PlayService.PlayGameServices. It persists player
 * id, name and email in StorageDataManager, so IsAuthenticated is just the presence of the stored
 * id. Initialize silently signs in again on every launch after the first. Authenticate runs an
 * explicit sign-in for a given target and reports the outcome through AUTHENTICATE_CHANGE or
 * AUTHENTICATE_ERROR. Each sign-in subscribes a pair of success and failure handlers to the
 * service's static events, and whichever fires removes both, so one request yields one response.
 */
using System;
using Injection;
using PlayService;
using Pirates;
using Pirates.Types;
using Pirates.Managers;
using UnityEngine;

namespace Integration
{
    public class GooglePlayServiceManager : IPlayService
    {
        [Inject]
        AchievementManager _achievementManager;
        [Inject]
        StorageDataManager _storageDataManager;

        private const string SERVER_CLIENT_ID = "YOUR_SERVER_CLIENT_ID";

        private OneListener _authenticateChangeListener = new OneListener();
        private OneListener _errorListener = new OneListener();
        /// <summary>
        /// Target of the latest Authenticate call; AuthSuccessHandler and SaveAuth read it to
        /// decide whether achievements are reloaded.
        /// </summary>
        private AuthTargetType _authTarget;

        public event Action AUTHENTICATE_CHANGE
        {
            add { _authenticateChangeListener.Add(value); }
            remove { _authenticateChangeListener.Remove(value); }
        }

        public event Action AUTHENTICATE_ERROR
        {
            add { _errorListener.Add(value); }
            remove { _errorListener.Remove(value); }
        }

        public void Initialize()
        {
            PlayService.PlayGameServices.EnableDebugLog(Utilities.Defines.SANDBOX);
            // The AlreadyStarted flag is written at the end of this method, so the very first
            // launch skips sign-in entirely and later launches attempt it.
            if (_storageDataManager.Has(Constants.StorageDataKeys.AlreadyStarted)){
                // Without a stored email, a full sign-in runs with the start-up handlers. With
                // one, the game-API call is made with that email and no handlers are attached, so
                // nothing here observes its result.
                if (string.IsNullOrEmpty(PlayerEmail)){
                     PlayService.PlayGameServices.AUTH_SUCCESS += AuthOnStartSuccessHandler;
                     PlayService.PlayGameServices.AUTH_FAIL += AuthOnStartFailHandler;
                     PlayService.PlayGameServices.Authentificate(SERVER_CLIENT_ID);
                }else{
                    PlayService.PlayGameServices.AuthentificateGameApi(SERVER_CLIENT_ID, PlayerEmail);
                }
                Debug.Log("[Initialize] AuthentificateForGameApi PlayerEmail = " + PlayerEmail);
            }
            _storageDataManager.Set(Constants.StorageDataKeys.AlreadyStarted, true);
        }

        private void AuthOnStartFailHandler()
        {
            PlayService.PlayGameServices.AUTH_SUCCESS -= AuthOnStartSuccessHandler;
            PlayService.PlayGameServices.AUTH_FAIL -= AuthOnStartFailHandler;
        }

        /// <summary>
        /// Start-up success stores the identity but raises no event, so listeners such as
        /// PlayServiceBase are not notified.
        /// </summary>
        private void AuthOnStartSuccessHandler(string token)
        {
            PlayService.PlayGameServices.AUTH_SUCCESS -= AuthOnStartSuccessHandler;
            PlayService.PlayGameServices.AUTH_FAIL -= AuthOnStartFailHandler;

            PlayerId = PlayService.PlayGameServices.PlayerId;
            PlayerName = PlayService.PlayGameServices.Name;
            PlayerEmail = PlayService.PlayGameServices.Email;
        }

        public void Authenticate(AuthTargetType authTarget)
        {
            _authTarget = authTarget;
            // These targets clear the stored email and sign the service out before signing in
            // again. Other targets, such as AUTH, go straight to sign-in.
            if (authTarget == AuthTargetType.RECOVERY || authTarget == AuthTargetType.SAVE || authTarget == AuthTargetType.ACHIEVEMENT){
                PlayerEmail = null;
                PlayService.PlayGameServices.SignOut();
            }
            PlayService.PlayGameServices.AUTH_SUCCESS += AuthSuccessHandler;
            PlayService.PlayGameServices.AUTH_FAIL += AuthFailHandler;
            PlayService.PlayGameServices.Authentificate(SERVER_CLIENT_ID);
        }

        private void AuthSuccessHandler(string token)
        {
            PlayService.PlayGameServices.AUTH_SUCCESS -= AuthSuccessHandler;
            PlayService.PlayGameServices.AUTH_FAIL -= AuthFailHandler;
            // A success callback without a player id or a token counts as a failure: the email is
            // cleared and AUTHENTICATE_ERROR fires, with no id or name stored.
            if (string.IsNullOrEmpty(PlayService.PlayGameServices.PlayerId) || string.IsNullOrEmpty(AuthToken)){
                PlayerEmail = null;
                _errorListener.Invoke();
                return;
            }
            PlayerId = PlayService.PlayGameServices.PlayerId;
            PlayerName = PlayService.PlayGameServices.Name;
            PlayerEmail = PlayService.PlayGameServices.Email;
            // Only an ACHIEVEMENT sign-in reloads achievements here; SAVE and RECOVERY reload them
            // through SaveAuth.
            if (_authTarget == AuthTargetType.ACHIEVEMENT){
                _achievementManager.Reload();
            }
            Debug.Log("[GooglePlayServiceManager] id = " + PlayerId + " name = " + PlayerName);
            _authenticateChangeListener.Invoke();
        }

        /// <summary>
        /// Failure wipes all stored identity and signs the service out before raising
        /// AUTHENTICATE_ERROR, so subscribers see IsAuthenticated as false.
        /// </summary>
        private void AuthFailHandler()
        {
            PlayService.PlayGameServices.AUTH_SUCCESS -= AuthSuccessHandler;
            PlayService.PlayGameServices.AUTH_FAIL -= AuthFailHandler;
            PlayerEmail = null;
            SignOut();
            PlayService.PlayGameServices.SignOut();
            Debug.Log("AuthTokenFailHandler");
            _errorListener.Invoke();
        }

        public void SignOut()
        {
            PlayerId = null;
            PlayerName = null;
            PlayerEmail = null;
            if (IsAuthenticated){
                _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerId);
                _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerName);
            }
        }

        public bool IsAuthenticated
        {
            get { return _storageDataManager.Has(Constants.GameConstants.GameServicePlayerId); }
        }

        public string PlayerId
        {
            // Setting null or empty deletes the key, and any other value overwrites it. PlayerName
            // and PlayerEmail follow the same rule.
            get { return _storageDataManager.Get<string>(Constants.GameConstants.GameServicePlayerId); }
            private set
            {
                if (string.IsNullOrEmpty(value)){
                    _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerId);
                }else{
                    _storageDataManager.Set(Constants.GameConstants.GameServicePlayerId, value);
                }
            }
        }

        public string PlayerName
        {
            get { return _storageDataManager.Get<string>(Constants.GameConstants.GameServicePlayerName); }
            private set
            {
                if (string.IsNullOrEmpty(value)){
                    _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerName);
                }else{
                    _storageDataManager.Set(Constants.GameConstants.GameServicePlayerName, value);
                }
            }
        }

        public string PlayerEmail
        {
            get { return _storageDataManager.Get<string>(Constants.GameConstants.PlayGameServiceEmail); }
            private set
            {
                Debug.Log("[PlayerEmail] Email = " + value);
                if (string.IsNullOrEmpty(value)){
                    _storageDataManager.Delete(Constants.GameConstants.PlayGameServiceEmail);
                }else{
                    _storageDataManager.Set(Constants.GameConstants.PlayGameServiceEmail, value);
                }
            }
        }

        public string AuthToken
        {
            // Read live from the service on every access; unlike the identity fields, it is not
            // persisted.
            get { return PlayService.PlayGameServices.Token; }
        }

        public AuthServiceType AuthServiceType
        {
            get { return AuthServiceType.GooglePlay; }
        }

        /// <summary>
        /// Reloads achievements only when the latest target was SAVE or RECOVERY. PlayServiceBase
        /// calls this after an AUTH sign-in or after a confirmed rewrite or recovery.
        /// </summary>
        public void SaveAuth()
        {
            Debug.Log("[SaveAuth]");
            if (_authTarget == AuthTargetType.SAVE || _authTarget == AuthTargetType.RECOVERY){
                _achievementManager.Reload();
            }
        }

        public void CancelAuth()
        {
            Debug.Log("[CancelAuth]");
        }
    }
}
