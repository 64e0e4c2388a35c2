/*
 * Mediator for the Google Play services window. It shows connect or disconnect controls depending
 * on authentication state, runs sign-in and sign-out, and opens the achievements screen.
 * Connecting subscribes to the play service manager's auth events for one attempt. The change
 * handler or the error handler then removes both subscriptions and refreshes the content, and
 * HideStart removes them if the window hides first. Disconnecting goes through a confirmation
 * window whose confirm callback signs out and refreshes. Opening achievements sets a flag to
 * ignore the timeout exit until the application's RESUME event clears it.
 */
using Integration;
using Managers;
using MVC.Applications;
using PlayService;
using Pirates;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class GoogleAchievementMediator : BaseWindowMediator<GoogleAchievementView>
    {
        
        [Injection.Inject]
        private LocalizationManager _localization;
        [Injection.Inject]
        private ActionManager _actionManager;

        [Injection.Inject]
        private MVC.Applications.IApplication _application;
        
        [Injection.Inject]
        private PlayServiceManager _playServiceManager;
        
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.ACHIEVEMENT += AhcievementHandler;
            Target.CONNECT += ConnectHandler;
            Target.DISCONNECT += DisconnectHandler;
        }

        public override void UnMediate()
        {
            Target.ACHIEVEMENT -= AhcievementHandler;
            Target.CONNECT -= ConnectHandler;
            Target.DISCONNECT -= DisconnectHandler;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            SetContent();
        }
        
        public override void HideStart()
        {
            base.HideStart();
            
            // Removing the auth handlers on hide stops a late result from refreshing a window that
            // is no longer showing.
            _playServiceManager.AUTHENTICATE_ERROR -= AuthErrorHandler;
            _playServiceManager.AUTHENTICATE_CHANGE -= AuthChangeHandler;
        }
        
        private void SetContent()
        {
            var data = new GoogleAchievementEntity();
            // Connected needs both the manager's authenticated flag and the game API connection;
            // if either is false, the view offers Connect instead.
            data.Connected = _playServiceManager.IsAuthenticated && PlayGameServices.IsConnectedGameApi;
            data.Hint = _localization.Get("google_play_hint");
            data.Achievement = _localization.Get("achievements");
            data.Disconnect = _localization.Get("disconnect");
            data.Connect = _localization.Get("connect");
            
            data.AchievementIcon = _spriteManager.GetSprite("snap_google_play");
            Target.TitleLabel = _localization.Get("google_play_services");
            Target.SetContent(data);
        }

        private void DisconnectHandler()
        {
            string title = _localization.Get("warning");
            string message = _localization.Get("google_paly_disconnect_hint");
            // The confirm callback is ConfirmDisconnect, and the cancel callback is null. The
            // extra button is enabled below and labelled with the close text.
            ConfirmationWindowData windowData = new ConfirmationWindowData(title, message,
                ConfirmDisconnect, null, false);
            windowData.ShowNoButton = true;
            windowData.NoButtonText = _localization.Get(UIText.Close);
            windowData.OkButtonText = _localization.Get("disconnect");
            _windowManager.Open(true, WindowId.CONFIRMATION_WINDOW, windowData);
        }
        
        private void ConfirmDisconnect()
        {
            _playServiceManager.SignOut();
            // Content is redrawn right after sign-out, so the view switches to the state the
            // manager now reports.
            SetContent();
        }

        private void ConnectHandler()
        {            
            // Handlers are subscribed before Authenticate is called, so a result raised during
            // that call is still caught.
            _playServiceManager.AUTHENTICATE_ERROR += AuthErrorHandler;
            _playServiceManager.AUTHENTICATE_CHANGE += AuthChangeHandler;
            _playServiceManager.Authenticate(Pirates.Types.AuthTargetType.ACHIEVEMENT);
            // In the editor, the error window opens right away, in addition to whatever the
            // authentication call does.
            if (Application.isEditor)
            {
                _windowManager.Open(WindowId.GOOGLE_ACHIEVEMENT_ERROR);
            }
        }

        private void AuthChangeHandler()
        {
            SetContent();
            // Both handlers are removed together, so one attempt never leaves the other subscribed
            // when Connect is pressed again.
            _playServiceManager.AUTHENTICATE_ERROR -= AuthErrorHandler;
            _playServiceManager.AUTHENTICATE_CHANGE -= AuthChangeHandler;
        }

        private void AuthErrorHandler()
        {
            // The error window opens first. Both subscriptions are then dropped, and SetContent
            // redraws from the current authentication state.
            _windowManager.Open(WindowId.GOOGLE_ACHIEVEMENT_ERROR);	
            _playServiceManager.AUTHENTICATE_ERROR -= AuthErrorHandler;
            _playServiceManager.AUTHENTICATE_CHANGE -= AuthChangeHandler;
            SetContent();
        }

        private void AhcievementHandler()
        {
            // The flag is set before the achievements are shown. Only ResumeHandler clears it, on
            // the next RESUME, so it stays on until the application resumes.
            Constants.Configuration.IgnoreTimeoutExit = true;
            _application.RESUME += ResumeHandler;
            PlayGameServices.ShowAchievements();
        }

        private void ResumeHandler()
        {
            Constants.Configuration.IgnoreTimeoutExit = false;
            // ResumeHandler unsubscribes itself, so the flag is reset once per achievements
            // request and later resumes do nothing here.
            _application.RESUME -= ResumeHandler;
            Debug.Log("[GoogleAchievementMediator] ResumeHandler cancel ignore out");
        }
    }
}
