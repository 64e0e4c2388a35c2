/*
 * Supplies a Facebook-backed service to the shared play-service base and, on binding, sends the
 * player id, device id, auth token and recovery flag to the server.
 */
using UnityEngine;
using Facebook.Unity;
using Pirates.Types;
using Pirates.Managers;
using Integration;
using Injection;

namespace Integration {
	public class FacebookServiceManager : PlayServiceBase {

		[Inject] private StorageDataManager _storageDataManager;

		protected override void Initialize() {
			_playServiceManager = new FacebookService(_storageDataManager);
			base.Initialize();
		}

		protected override void BindGameServiceId(bool force = false) {
			base.BindGameServiceId(force);
			// Runs after the base binding; the last argument is true only when the auth target is
			// RECOVERY.
			_serverRequest.bindFacebookAccount(PlayerId, DeviceUtilities.GetDeviceId(), _playServiceManager.AuthToken, force, _authTarget == AuthTargetType.RECOVERY);
		}

	}

}
