/*
 * Popup showing an account found on a linked service and letting the player either recover it or
 * cancel. The mediator reads a PlayServiceBindedSummary from AuthFoundBaseWindowData, turns it
 * into label and value strings and passes them to the view. Recovery and cancel buttons call the
 * window data's callbacks. The _ignoreCancel flag makes sure hiding the popup calls the cancel
 * callback only when neither button already handled it. An application pause counts as a cancel.
 */
using Assets.Scripts.Types;
using Integration;
using Map;
using Net.Summary;
using Pirates.Managers;
using Pirates.Types;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    /// <summary>
    /// Display strings for the popup, mostly in label and value pairs; the labels are localized and
    /// the values come from the summary.
    /// </summary>
    public class AuthFoundBasePopupEntity
    {
        public string HintTop;
        public string Title;
        public AsyncSprite SocialIcon;
        public AsyncSprite Icon;
        public string Name;
        public string Power;
        public string PowerValue;
        public string Rating;
        public string RatingValue;
        public string Archipelago;
        public string ArchipelagoValue;
        public string StartTime;
        public string StartTimeValue;
        public string LinkTime;
        public string LinkTimeValue;
        public string HintBottom1;
        public string HintBottom2;
        public string Recovery;
        public string Cancel;
    }

    public class AuthFoundBasePopupMediator : BaseWindowMediator<AuthFoundBasePopupView>
    {
        [global::Injection.Inject]
        LocalizationManager _localization;
        [global::Injection.Inject]
        MapWorldManager _worldManager;
        [global::Injection.Inject]
        LinkedPlatformManager _linkedManager;
        [global::Injection.Inject]
        global::Managers.ServerTimeManager _serverTimeManager;
        [global::Injection.Inject]
        PlayerInfo _playerInfo;
        [global::Injection.Inject]
        Pirates.Utilities.TimeFormat _timeFormat;
        [global::Injection.Inject]
        global::Utilities.ISpriteManager _spriteManager;
        [global::Injection.Inject]
        MVC.Applications.IApplication _applicationState;

        /// <summary>
        /// Reset to false on each show. It is set to true once recovery or cancel has run, so
        /// HideStart does not invoke CancelCallback a second time.
        /// </summary>
        bool _ignoreCancel;

        public AuthFoundBasePopupMediator() : base() { }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.RECOVERY += RecoveryHandler;
            Target.CANCEL += CancelHandler;
            _applicationState.PAUSE += PauseHandler;
        }

        public override void UnMediate()
        {
            Target.RECOVERY -= RecoveryHandler;
            Target.CANCEL -= CancelHandler;
            _applicationState.PAUSE -= PauseHandler;
            base.UnMediate();
        }

        public AuthFoundBaseWindowData WindowData {
            get {
                return this.Data as AuthFoundBaseWindowData;
            }
        }

        /// <summary>
        /// Returns null when the window data is not AuthFoundBaseWindowData; ShowStart reads
        /// Summary without a check, so it requires that data type with a summary.
        /// </summary>
        public global::Net.Summary.PlayServiceBindedSummary Summary {
            get {
                if (this.Data is AuthFoundBaseWindowData) {
                    return (this.Data as AuthFoundBaseWindowData).summary;
                }
                return null;
            }
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get("account_found");
            _ignoreCancel = false;
            AuthFoundBasePopupEntity entity = new AuthFoundBasePopupEntity();

            // Only Android, iOS and Facebook pick a social icon; any other platform id leaves
            // SocialIcon unset.
            switch (this.Summary.platformId)
            {
                case Assets.Scripts.Types.PlatformId.ANDROID:
                    entity.SocialIcon = _spriteManager.GetSprite("button_google_play");
                    break;
                case Assets.Scripts.Types.PlatformId.IOS:
                    entity.SocialIcon = _spriteManager.GetSprite("button_game_center");
                    break;
                case Assets.Scripts.Types.PlatformId.FACEBOOK:
                    entity.SocialIcon = _spriteManager.GetSprite("button_facebook");
                    break;
            }

            entity.HintTop = _localization.Get("account_found_hint_1");
            entity.Title = string.Format(_localization.Get("account_data"), _localization.Get("facebook"));
            entity.Name = Summary.name;
            entity.Icon = _spriteManager.GetSprite(Summary.icon);
            entity.Power = _localization.Get("power") + ":";
            // The power row shows Summary.rating, and the row labelled with the town hall level
            // shows Summary.CCLevel.
            entity.PowerValue = Summary.rating + string.Empty;
            entity.Rating = _localization.Get("townhall_lvl") + ":";
            entity.RatingValue = Summary.CCLevel + string.Empty;
            entity.Archipelago = _localization.Get("arch") + ":";
            entity.ArchipelagoValue = _worldManager.GetNameByServerId(Summary.serverId);
            entity.StartTime = _localization.Get("join_date") + ":";
            // Creation and link dates both go through DateFormatByServer with the day/month/year
            // pattern.
            entity.StartTimeValue = _timeFormat.DateFormatByServer(Summary.created, "dd/MM/yyyy");
            entity.LinkTime = _localization.Get("link_date") + ":";
            entity.LinkTimeValue = _timeFormat.DateFormatByServer(Summary.linkedDate, "dd/MM/yyyy");
            entity.HintBottom1 = _localization.Get("account_recovery_question");
            entity.HintBottom2 = _localization.Get("account_recovery_hint");
            entity.Recovery = _localization.Get("recovery");
            entity.Cancel = _localization.Get(UIText.Cancel);
            Target.SetContent(entity);
        }

        /// <summary>
        /// If the popup closes without either button having run, the hide is treated as a cancel
        /// and CancelCallback is invoked here.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            _applicationState.PAUSE -= PauseHandler;
            if (!this._ignoreCancel && this.WindowData != null && this.WindowData.CancelCallback != null) {
                this.WindowData.CancelCallback();
            }
        }

        /// <summary>
        /// Marks the popup as handled before calling ConfirmCallback. It does not close the window
        /// itself.
        /// </summary>
        void RecoveryHandler()
        {
            _ignoreCancel = true;
            if (this.WindowData != null && this.WindowData.ConfirmCallback != null) {
                this.WindowData.ConfirmCallback();
            }
        }

        /// <summary>
        /// Marks the popup as handled so the Close call does not reach CancelCallback again through
        /// HideStart, then closes the window.
        /// </summary>
        void CancelHandler()
        {
            _ignoreCancel = true;
            if (this.WindowData != null && this.WindowData.CancelCallback != null) {
                this.WindowData.CancelCallback();
            }
            Close(false);
        }

        /// <summary>
        /// Pausing the application while the popup is up runs the same path as pressing cancel.
        /// </summary>
        void PauseHandler()
        {
            CancelHandler();
        }
    }
}
