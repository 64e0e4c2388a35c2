/*
 * iOS implementation of IPlayService that keeps the player's id and name in StorageDataManager.
 * Reads always come from storage, and IsAuthenticated reduces to whether the id key exists.
 * Listeners for AUTHENTICATE_CHANGE and AUTHENTICATE_ERROR are held in OneListener instances.
 * Failures from authentication and from signature retrieval both end in AuthenticatedFailHandler,
 * which raises the error event.
 */
using Injection;
using PlayService;
using Pirates.Managers;
using UnityEngine;

namespace Integration
{
    public class GameCenterManager : IPlayService
    {
        [Inject]
        StorageDataManager _storageDataManager;

        private string _playerId;
        private string _playerName;
        private string _token;
        private OneListener _authenticateListener = new OneListener();
        private OneListener _errorListener = new OneListener();

        /// <summary>
        /// Custom accessors route subscriptions into the OneListener, which the handlers invoke
        /// instead of a plain delegate.
        /// </summary>
        public event System.Action AUTHENTICATE_CHANGE
        {
            add { _authenticateListener.Add(value); }
            remove { _authenticateListener.Remove(value); }
        }

        public event System.Action AUTHENTICATE_ERROR
        {
            add { _errorListener.Add(value); }
            remove { _errorListener.Remove(value); }
        }

        public void Initialize()
        {
            Debug.Log("[GameCenterManager] Initialize");
        }

        public void Authenticate(Pirates.Types.AuthTargetType authTarget)
        {
            Debug.Log("[GameCenterManager] AuthenticateLocalPlayer");
        }

        public bool IsAuthenticated
        {
            get { return _storageDataManager.Has(Constants.GameConstants.GameServicePlayerId); }
        }

        /// <summary>
        /// The getter reads storage, not _playerId. Setting null or empty deletes the key, which
        /// also makes IsAuthenticated false.
        /// </summary>
        public string PlayerId
        {
            get { return _storageDataManager.Get<string>(Constants.GameConstants.GameServicePlayerId); }
            private set
            {
                _playerId = value;
                if (string.IsNullOrEmpty(value)){
                    _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerId);
                }else{
                    _storageDataManager.Set(Constants.GameConstants.GameServicePlayerId, value);
                }
            }
        }

        /// <summary>
        /// Same storage rule as PlayerId, under the player-name key.
        /// </summary>
        public string PlayerName
        {
            get { return _storageDataManager.Get<string>(Constants.GameConstants.GameServicePlayerName); }
            private set
            {
                _playerName = value;
                if (string.IsNullOrEmpty(value)){
                    _storageDataManager.Delete(Constants.GameConstants.GameServicePlayerName);
                }else{
                    _storageDataManager.Set(Constants.GameConstants.GameServicePlayerName, value);
                }
            }
        }

        public string AuthToken
        {
            get { return _token; }
        }

        /// <summary>
        /// Deletes both stored keys through the setters, leaving IsAuthenticated false.
        /// </summary>
        public void SignOut()
        {
            PlayerId = null;
            PlayerName = null;
        }

        public Pirates.Types.AuthServiceType AuthServiceType
        {
            get { return Pirates.Types.AuthServiceType.GameCenter; }
        }

        public void SaveAuth()
        {
        }

        public void CancelAuth()
        {
        }

        private void AuthenticatedHandler()
        {
        }

        private void AuthenticatedFailHandler(string error)
        {
            Debug.Log("[GameCenterManager][AuthenticatedFailHandler] error = " + error);
            _errorListener.Invoke();
        }

        private void SignatureSuccessHandler(System.Collections.Generic.Dictionary<string, string> result)
        {
        }

        /// <summary>
        /// A signature failure is handled exactly like an authentication failure, so subscribers
        /// see a single AUTHENTICATE_ERROR.
        /// </summary>
        private void SignatureFailedHandler(string error)
        {
            Debug.Log("[GameCenterManager][SignatureFailedHandler]");
            AuthenticatedFailHandler(error);
        }
    }
}
