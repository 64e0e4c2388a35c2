/*
 * Processes the user-info payload. It stops the "initUserInfo" timer, authorizes the player
 * profile, starts the purchase plugin, and hands tutorial state to the tutorial, shield and offer
 * managers. When connected, it may request the player's location, then notifies the base
 * constructor and registers push notifications. The tracking and push managers are tested before
 * use; the other managers are used without checks.
 */
using Common.Utilities;
using Injection;
using Net.Auth;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using Locations;
using Pirates.Tutorial;
using UnityEngine;
using Integration;

namespace Net.User
{
    public class UserInfoCommand : INetCommand,
        INetCommand<UserInfoSummary>
    {
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private AudioManager _audioManager;
        [Inject] private PurchaseTrackedManager _purchaseTrackedManager;
        [Inject] private NetConnection _connection;
        [Inject] private GameStateManager _gameStateManager;
        [Inject] private LocationModel _locationModel;
        [Inject] private MobileTrackedManager _mobileTrackedManager;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private TutorialManager _tutorialManager;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ShieldManager _shieldManager;
        [Inject] private PreloaderManager _preloaderManager;
        [Inject] private PreloaderTrackerManager _preloaderTracker;
        [Inject] private ServerRequestManager _serverRequestManager;
        [Inject] private BaseConstructorManager _baseConstructorManager;
        [Inject] private ServerPushNotificationManager _serverPushNotificationManager;
        [Inject] private PurchaseManager _purchaseManager;
        [Inject] private OfferManager _offerManager;

        public void Execute(UserInfoSummary data)
        {

            DebugTime.Stop("initUserInfo");
            if (_mobileTrackedManager)
                _mobileTrackedManager.UserId = data.id;
            #region SetUserInfo

            // Autorize runs before the location request below, which reads PlayerInfo.UserId from
            // the profile rather than data.id.
            _playerProfile.Autorize(data);
            _purchaseManager.InitializePlugin();
            _tutorialManager.Parse(data);

            _shieldManager.TutorialFinishTime = data.tutorialFinishTime;
            if (data.tutorialFinished && _mobileTrackedManager)
                _mobileTrackedManager.TutorialComplete();
            #endregion


            // The offer manager is told a tutorial runs in this session whenever the payload says
            // the tutorial is not finished.
            _offerManager.TutorialInCurrentSession = !data.tutorialFinished;

            if (_connection.Connected)
            {
                if (_gameStateManager.Next != GameState.BASE_CONSTRUCTOR)
                {
                    // A location is requested only when there is no current location, it is of
                    // Offline type, or the model is not valid, and untracked purchases are fetched
                    // along with it. None of this runs when the next game state is
                    // BASE_CONSTRUCTOR.
                    if (!_locationModel.Current || _locationModel.Current.Type == LocationType.Offline || !_locationModel.IsValid)
                    {
                        _serverRequestManager.getLocation(_playerProfile.PlayerInfo.UserId);
                        if (_purchaseTrackedManager)
                            _purchaseTrackedManager.GetNotTrackedPurchase();
                    }
                }
            }

            // Runs on every connected call, regardless of the game-state and location checks
            // above.
            if (_connection.Connected)
                _baseConstructorManager.Connected();
            
            if (_serverPushNotificationManager)
                _serverPushNotificationManager.Register();
        }
    }
}
