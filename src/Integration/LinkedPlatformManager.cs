/*
 * Tracks which external accounts the server reports as linked to the current player: Facebook and
 * the device's own play service. Parse rebuilds both flags from a server summary and raises CHANGE
 * once. Each flag's setter raises its own event only when the value changes. A player
 * authorization resets all state without raising any event.
 */
using System;
using Injection;
using Pirates.Managers;
using Pirates.Net;
using Pirates.Types;

namespace Integration
{
    public class LinkedPlatformManager : Managers.Manager
    {
        [Inject]
        PlayerProfile _playerProfile;

        private bool _playServiceLinked = false;
        private bool _facebookLinked = false;
        private OneListener _changeListener = new OneListener();
        private OneListener _playServiceListener = new OneListener();
        private OneListener _facebookListener = new OneListener();
        /// <summary>
        /// 0 means no link date is known; PlayServiceBase fills it in only while it is 0.
        /// </summary>
        private long _firstLinkDate;

        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }

        public event Action PLAY_SERVICE
        {
            add { _playServiceListener.Add(value); }
            remove { _playServiceListener.Remove(value); }
        }

        public event Action FACEBOOK
        {
            add { _facebookListener.Add(value); }
            remove { _facebookListener.Remove(value); }
        }

        protected override void Initialize ()
        {
            base.Initialize ();
            _playerProfile.Authorized += AuthorizeHandler;
        }

        public void Parse(PlatformsLinkedSummary summary)
        {
            if (summary == null){
                return;
            }
            // Both flags are cleared before the scan, so a flag that stays true fires its event
            // twice: once going to false, then again going back to true.
            FacebookLinked = false;
            PlayServiceLinked = false;

            foreach (AuthServiceType platform in summary.platforms)
            {
                if (platform == AuthServiceType.Facebook){
                    FacebookLinked = true;
                }
                // Only the service of the running platform counts: a Game Center link on Android,
                // or a Google Play link on iOS, leaves PlayServiceLinked false.
                if (platform == AuthServiceType.GameCenter && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer){
                    PlayServiceLinked = true;
                }
                if (platform == AuthServiceType.GooglePlay && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android){
                    PlayServiceLinked = true;
                }
            }
            FirstLinkDate = summary.firstLinkDate;
            _changeListener.Invoke();
        }

        public bool PlayServiceLinked
        {
            get
            {
                return _playServiceLinked;
            }
            set
            {
                if (_playServiceLinked != value){
                    _playServiceLinked = value;
                    _playServiceListener.Invoke();
                }
            }
        }

        public bool FacebookLinked
        {
            get
            {
                return _facebookLinked;
            }
            set
            {
                if (_facebookLinked != value){
                    _facebookLinked = value;
                    _facebookListener.Invoke();
                }
            }
        }

        public long FirstLinkDate { get { return _firstLinkDate; } set { _firstLinkDate = value; } }
        
        private void AuthorizeHandler ()
        {
            // Backing fields are written directly, so no per-flag event fires on re-authorization.
            _firstLinkDate = 0;
            _facebookLinked = false;
            _playServiceLinked = false;
        }
    }
}
