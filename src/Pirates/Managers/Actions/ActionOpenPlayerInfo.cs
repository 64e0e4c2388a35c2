/*
 * Opens the player info window for a user on a chosen tab, which defaults to Player. Do always
 * asks the server for the profile. If the profile manager already holds it, the window opens and
 * the action completes at once. Otherwise the action waits for UserProfileReceived. The window
 * opens through the stored path when one was given, or on its own otherwise, and Dispose removes
 * the subscription.
 */
using Records;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenPlayerInfo : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private UserProfileManager _userProfileManager;

        [Injection.Inject] private IWindowsManager _windowsManager;

        private readonly int _userId;
        private readonly UI.Windows.PlayerInfoTab _tab;
        private readonly PathWindow _path;

        public ActionOpenPlayerInfo(int userId)
        {
            _userId = userId;
            _tab = UI.Windows.PlayerInfoTab.Player;
        }

        /// <summary>
        /// Chains to the single-argument constructor for the user id, then overwrites its default
        /// Player tab.
        /// </summary>
        public ActionOpenPlayerInfo(int userId, UI.Windows.PlayerInfoTab hero)
            : this(userId)
        {
            _tab = hero;
        }
        
        public ActionOpenPlayerInfo(int userId, UI.Windows.PlayerInfoTab hero, PathWindow path)
            : this(userId)
        {
            _tab = hero;
            _path = path;
        }

        public override void Dispose()
        {
            base.Dispose();
            _userProfileManager.UserProfileReceived -= OnUserProfileReceived;
        }

        public override bool Do()
        {
            // The profile request is sent even when a cached profile is already present.
            _serverRequest.userProfile(_userId);

            if (_userProfileManager.ContainsId(_userId))
            {
                OpenWindow(_userId);
                return true;
            }

            // Only the profile event for _userId completes the action and opens the window.
            _userProfileManager.UserProfileReceived += OnUserProfileReceived;
            return false;
        }

        private void OnUserProfileReceived(int userId)
        {
            if (userId != _userId)
                return;
            OpenWindow(userId);
            Complete();
        }

        /// <summary>
        /// With a path the window opens through it; without one it uses the overload that takes a
        /// leading true flag and no path.
        /// </summary>
        private void OpenWindow(int userId)
        {
            if(_path != null)
            _windowsManager.Open(WindowId.PLAYER_INFO, new UI.Windows.PlayerInfoWindowData(userId, _tab), _path);
            else
            _windowsManager.Open(true, WindowId.PLAYER_INFO, new UI.Windows.PlayerInfoWindowData(userId, _tab));
            
        }
    }
}
