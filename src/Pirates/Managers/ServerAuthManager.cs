/*
 * Drives login each time the network connects. With no saved auth, it starts a first-time login
 * chosen by platform; otherwise it logs in with the saved user key, timestamp and auth key. On
 * Android it first waits for the advertising id, then tries the play service. A token leads to
 * service auth, while a missing token or a play-service error falls back to device auth for
 * Android or iOS. Server replies come back through UserAuth, which stores the keys and logs in
 * with them, and through SetAuthState, which restarts on failure states or requests version hashes
 * and languages on success.
 */
using System;

using UnityEngine;

using Pirates.Types;
using Injection;
using Common;
using Processors;
using Net;
using Debug = UnityEngine.Debug;
using Net.Summary;
using Integration;

namespace Pirates.Managers {
	/// <summary>
	/// Server Auth Manager
	/// Processed connection event. Try send auth request from player.
	/// Saved current user state
	/// </summary>
	public class ServerAuthManager : global::Managers.Manager, INetConnectionHandler {
		#region dependence
		[Inject] 
		private NetConnection connection;

        [Inject]
        public ServerRequestManager _serverRequestManager;

        [Inject]
        public ServerRequest _serverRequest;

        [Inject]
        private AuthManager _authManager;
        
        [Inject]
        private PlayServiceManager _playServiceManager;
		#endregion
        /// <summary>
        /// Set by the Android callback or, on iOS, from GetIDFA. It goes into every auth payload
        /// and into the client info, and is null until one of those runs.
        /// </summary>
        private string  googleAdvertisingID;
        /// <summary>
        /// Set only by the Android callback, so it stays false on every other platform.
        /// </summary>
        private bool googleAdvertisingIDAvailable;

        #region Constructor & Dispose

        public ServerAuthManager () {
		}

		public override void Dispose() {
		}

		protected override void Initialize() {
		}
		#endregion

		#region callbacks event
		[NetConnectionHandler(NetConnectionAction.Close)]
		void OnConnectionLost () {
			// Passes connection loss to the auth manager; no reconnect is started here.
			_authManager.Lost();
		}

		[NetConnectionHandler(NetConnectionAction.Connect)]
		void OnConnectionConnect () {
            var authManager = _authManager.GetAuth();
			// No stored auth, so a first-time login is needed. Developer connections skip the
			// platform services and authenticate by developer id.
			if (authManager == null) {
				DebugTime.Start("AuthBy");

                if(connection.IsDeveloperConnect) {
                    _serverRequestManager.authByDevelopers(connection.DeveloperId);
                } else {
                    // Each of the two handlers removes both subscriptions, so only the first
                    // outcome of an attempt is handled.
                    _playServiceManager.AUTHENTICATE_CHANGE += PlayServiceSuccessHandler;
                    _playServiceManager.AUTHENTICATE_ERROR += PlayServiceErrorHandler;

                    switch (Application.platform) {
                        case RuntimePlatform.Android:
                            // On Android, the play-service login starts only in the advertising id
                            // callback, so the id is known before any auth payload is built.
                            DeviceUtilities.RECEIVE_GAID += OnReceiveAdvertisingId;
                            DeviceUtilities.RequestGoogleAdvertiseId();
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            googleAdvertisingID = DeviceUtilities.GetIDFA ();
                            _playServiceManager.Authenticate(AuthTargetType.AUTH);
                            break;
                        // Desktop editors and Windows players use developer auth. The web players,
                        // and any platform not listed, do nothing here.
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                            _serverRequestManager.authByDevelopers(connection.DeveloperId);
                            break;
                        case RuntimePlatform.OSXWebPlayer:
                        case RuntimePlatform.WindowsWebPlayer:
                        case RuntimePlatform.WebGLPlayer:
                            break;
                    }
                }
            } else {
				DebugTime.Start("UserAuth");
                // Stored auth exists, so the player logs in directly with the saved keys and skips
                // the platform services.
                _serverRequestManager.userAuth(authManager.UserKey, authManager.TimeStamp, authManager.AuthKey);
            }
		}
        
        /// <summary>
        /// Processes the advertising identifier.
        /// </summary>
        /// <param name="hasId">If set to <c>true</c> has identifier.</param>
        /// <param name="value">Identifier value.</param>
        private void OnReceiveAdvertisingId(bool hasId, string value) {
            Debug.Log("OnReceiveAdvertisingID");
            // The callback unsubscribes itself first, so it runs once per request.
            DeviceUtilities.RECEIVE_GAID -= OnReceiveAdvertisingId;

            googleAdvertisingIDAvailable = hasId;
            googleAdvertisingID = value;

            _playServiceManager.Authenticate(AuthTargetType.AUTH);

            // The id lookup error is reported only after authentication has started, so a failed
            // lookup does not stop login.
            var error = DeviceUtilities.GetError();
            if(!string.IsNullOrEmpty(error)) {
                _serverRequestManager.exception("GoogleAdvertisingID", error);
            }
        }

        private AuthByAndroidSummary GetAuthByAndroid ()
        {
            var data = new AuthByAndroidSummary()
            {
                deviceId = DeviceUtilities.GetDeviceId (),
                androidId = googleAdvertisingID,
                androidIdAvailable = googleAdvertisingIDAvailable,
                clientInfo = GetClientInfo()
            };

            return data;
        }

        private AuthByIOSSummary GetAuthByIOS ()
        {
            var data = new AuthByIOSSummary()
            {
                deviceId = DeviceUtilities.GetDeviceId (),
                ifa = googleAdvertisingID,
                clientInfo = GetClientInfo()
            };

            return data;
        }

        private AuthByServiceSummary GetAuthByService ()
        {
            var data = new AuthByServiceSummary();

            // Platforms other than Android and iOS leave platformId at its default.
            if (Application.platform == RuntimePlatform.Android) {
                data.platformId = AuthServiceType.GooglePlay;
            } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                data.platformId = AuthServiceType.GameCenter;
            }

            data.deviceId = DeviceUtilities.GetDeviceId ();
            data.token = _playServiceManager.Token;
            data.viewerId = _playServiceManager.PlayerId;
            data.advertiseId = googleAdvertisingID;
            data.advertiseIdAvailable = googleAdvertisingIDAvailable;
            data.clientInfo = GetClientInfo();

            return data;
        }
        
        private void AuthByIOS () {
            _serverRequestManager.authByIOS (GetAuthByIOS ());
        }

        private void AuthByAndroid () {
            _serverRequestManager.authByAndroid(GetAuthByAndroid());
        }

        private void AuthByService () {
            _serverRequest.authByService(GetAuthByService());
        }
        
        private ClientInfoSummary GetClientInfo () {
            var data = new ClientInfoSummary();

            var platformId = 0;
            // Only web players, iOS and Android map to a platform id; every other platform sends
            // 0.
            switch (Application.platform)
            {
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    platformId = (int)ClientPlatformType.WEB_GL;
                    break;

                case RuntimePlatform.IPhonePlayer:
                    platformId = (int)ClientPlatformType.IOS;
                    break;

                case RuntimePlatform.Android:
                    platformId = (int)ClientPlatformType.ANDROID;
                    break;
            }

            data.platformId = platformId;
            data.platformVersion = GetOSVersion();
            data.deviceName = SystemInfo.deviceModel;
            data.deviceAdvertisingId = googleAdvertisingID;
            data.deviceLocale = Application.systemLanguage.ToString();
            data.ramSize = SystemInfo.systemMemorySize;
            data.dimensionX = Screen.width;
            data.dimensionY = Screen.height;
            data.gpuType = SystemInfo.graphicsDeviceName;
            data.ip = Network.player.ipAddress;
            data.clientVersion = Application.version;
            data.referrer = DeviceUtilities.GetReferrer();

            return data;
        }

        /// <summary>
        /// Asks the auth manager to reset and then runs the connect logic again. Which path runs
        /// depends on whether GetAuth still returns stored auth.
        /// </summary>
        public void ReAuth() {
            _authManager.ReAuth ();
			OnConnectionConnect ();
		}

		/// <summary>
		/// Handles the reply to a first-time login. The returned keys are saved, so later
		/// connections take the stored-auth path, and are then used at once for userAuth.
		/// </summary>
		public void UserAuth(UserAuthInfoSummary data) {
			DebugTime.Stop("AuthBy");

            _authManager.SaveAuth(new Auth () { 
                AuthKey = data.authKey, 
                TimeStamp = data.authTS, 
                UserKey = data.userKey 
            });

            DebugTime.Start("UserAuth");
            _serverRequestManager.userAuth(data.userKey, data.authTS, data.authKey);
        }

		public void SetAuthState(UserAuthState state) {
			// The four failure states restart authentication through ReAuth. Success loads version
			// hashes and languages. Any other state is ignored.
			switch(state) {
				case UserAuthState.IncorrectUserKey:
				case UserAuthState.SessionTimeOut:
				case UserAuthState.IncorrectAuthKey:
				case UserAuthState.Error:
					ReAuth ();
					break;
				case UserAuthState.Success:
					_authManager.Success ();
					_serverRequestManager.versionHashes ();
                    _serverRequestManager.getLanguages();
					DebugTime.Start("versionHashes");
					break;
			}
		}

		/// <summary>
		/// On Android it strips the "Android OS " prefix and keeps the first word, so "Android OS 9
		/// / API-28" gives "9". All other cases return the full operating system string.
		/// </summary>
		private string GetOSVersion () {

			if(Application.platform == RuntimePlatform.Android) {
				var os = SystemInfo.operatingSystem;
				if(os.Contains("Android OS")) {
					var version = os.Replace("Android OS ", string.Empty).Trim();
					var result = version.Split(' ')[0];
					return result;
				}
			}

			return SystemInfo.operatingSystem;
		}

        private void PlayServiceSuccessHandler() {
            Debug.Log("[ServerAuth] PlayServiceSuccessHandler");
            _playServiceManager.AUTHENTICATE_CHANGE -= PlayServiceSuccessHandler;
            _playServiceManager.AUTHENTICATE_ERROR -= PlayServiceErrorHandler;
            // A success without a token counts as an error and falls back to device auth.
            if (_playServiceManager.Token == null) {
                PlayServiceErrorHandler ();
            }
            else {
                AuthByService ();
            }

        }

        private void PlayServiceErrorHandler() {
            Debug.Log("[ServerAuth] PlayServiceErrorHandler");
            _playServiceManager.AUTHENTICATE_CHANGE -= PlayServiceSuccessHandler;
            _playServiceManager.AUTHENTICATE_ERROR -= PlayServiceErrorHandler;
            // Only Android and iOS have a device-auth fallback; other platforms end the attempt
            // here.
            if (Application.platform == RuntimePlatform.Android) {
                AuthByAndroid ();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                AuthByIOS ();
            }
        }

        #endregion
    }
}
