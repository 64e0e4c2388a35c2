/*
 * Concrete PlayServiceBase that picks the platform service (Google Play on Android, Game Center on
 * iOS) and sends the matching server bind request. On other platforms the service stays null.
 */
using Injection;
using Pirates;
using PlayService;

namespace Integration
{
    public class PlayServiceManager : PlayServiceBase
    {
        [Inject]
        IInjector _injector;

        protected override void Initialize()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                _playServiceManager = new GooglePlayServiceManager();
                // Created with new, so the injector fills its [Inject] fields here, before the
                // base Initialize subscribes to it and initializes it.
                _injector.Inject(_playServiceManager);
            }else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){
                _playServiceManager = new GameCenterManager();
                _injector.Inject(_playServiceManager);
            }
            base.Initialize();
        }

        protected override void BindGameServiceId(bool force = false)
        {
            base.BindGameServiceId(force);
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                _serverRequest.bindGooglePlusAccount(_playServiceManager.AuthToken, force, _authTarget == Pirates.Types.AuthTargetType.RECOVERY);
            }else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){

                    string auth = _playServiceManager.AuthToken;
                // A null token ends the bind with only a log entry and no request.
                if (auth == null){
                    UnityEngine.Debug.Log("[PlayServiceManager][BindGameServiceId] - auth == null");
                    return;
                }
                // The token is a JSON object; its publicKeyUrl, signature, timestamp and salt are
                // sent to the server along with the player id.
                SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(auth);
                string publicKeyUrl = json["publicKeyUrl"].Value;
                string signature = json["signature"].Value;
                string timestamp = json["timestamp"].Value;
                string salt = json["salt"].Value;
                _serverRequest.bindGameCenterAccount(_playServiceManager.PlayerId, publicKeyUrl, signature, timestamp, salt, force, _authTarget == Pirates.Types.AuthTargetType.RECOVERY);
            }
        }
    }
}
