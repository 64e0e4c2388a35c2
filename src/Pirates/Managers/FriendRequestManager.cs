/*
 * Sets up social login. Initialize registers a social service and waits for the first location
 * load, which creates a SocialManager, hooks logging handlers to its error and success events, and
 * initializes it.
 */
using Common.Utilities;
using Injection;
using Integration;
using Locations;
using Managers;

namespace Pirates.Managers {
    public class FriendRequestManager : Manager {
        [Inject]
        private LocationModel _locationModel;

        private SocialManager social;

        public FriendRequestManager() {
        }

        protected override void Initialize() {
            SocialManager.Register(new FBSocialService());
            _locationModel.Loading += LocationLoad;
        }

        public override void Dispose() {
            if (social != null) {
                social.OnError -= OnErrorSocial;
                social.OnSucess -= OnCompleteSocial;
            }
        }

        public void LoginBySocialId(int id) {
            // Before the first location load, social is still null and this call throws
            // NullReferenceException.
            social.LoginById(id);
        }

        private void LocationLoad(Location obj) {
            // Unsubscribing first makes this setup run only once, on the first location load.
            _locationModel.Loading -= LocationLoad;

            social = new SocialManager();
            social.OnError += OnErrorSocial;
            social.OnSucess += OnCompleteSocial;

            social.Initialize();
        }

        private void OnErrorSocial(string message, int code) {
            Logger.Log("SocialManager error: " + message + "; Code: " + code);
        }

        private void OnCompleteSocial() {
            Logger.Log("SocialManager OnCompleteSocial");
        }
    }

}
