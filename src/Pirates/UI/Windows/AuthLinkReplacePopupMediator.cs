/*
 * Runs the popup that asks the player whether to overwrite a linked account. On show it reads the
 * summary from the window data, fills an AuthLinkReplacePopupEntity with the linked account's
 * details beside the current player's, and hands it to the view. Rewrite goes ahead only when the
 * typed text matches the localized "confirm" word, then runs ConfirmCallback and closes. Cancel,
 * an application pause or any other hide runs CancelCallback. _ignoreCancel stops CancelCallback
 * from running twice or after a confirm, and it is reset on every show.
 */
using Assets.Scripts.Types;
using System;
using System.Collections.Generic;
using Pirates.Managers;
using Map;
using Locations;
using Pirates.Types;
using Pirates.Utilities;
using Utilities;
using Integration;
using Net.Summary;
using MVC.Applications;
using Injection;

namespace Pirates.UI.Windows
{
    public class AuthLinkReplacePopupMediator : BaseWindowMediator<AuthLinkReplacePopupView>
    {
        [Inject]
        private PlayerInfo _playerInfo;
        [Inject]
        private LocalizationManager _localization;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocationModel _locationModel;
        [Inject]
        private MapWorldManager _mapWorldManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private LinkedPlatformManager _linkedManager;
        [Inject]
        private global::Managers.ServerTimeManager _serverTimeManager;
        [Inject]
        private INotificationManager _notification;
        [Inject]
        private IApplication _application;

        /// <summary>
        /// Localized word the player must type; it is set in ShowStart only when a summary is
        /// present.
        /// </summary>
        private string _confirm;
        /// <summary>
        /// True once a handler has decided the outcome, so HideStart must not fire CancelCallback
        /// again.
        /// </summary>
        private bool _ignoreCancel;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.REWRITE += RewriteHandler;
            Target.CANCEL += CancelHandler;
            _application.PAUSE += PauseHandler;
        }

        public override void UnMediate()
        {
            Target.REWRITE -= RewriteHandler;
            Target.CANCEL -= CancelHandler;
            _application.PAUSE -= PauseHandler;
            base.UnMediate();
        }

        public AuthLinkReplaceWindowData WindowData
        {
            get { return Data as AuthLinkReplaceWindowData; }
        }

        public PlayServiceBindedSummary Summary
        {
            get
            {
                if (WindowData != null)
                {
                    return WindowData.summary;
                }
                return null;
            }
        }

        public override void ShowStart()
        {
            base.ShowStart();
            _ignoreCancel = false;
            // The title is set before the summary check, so the window has a title even when there
            // is nothing else to show.
            Target.TitleLabel = _localization.Get("account_found");
            if (Summary == null)
            {
                return;
            }
            _confirm = _localization.Get("confirm");
            AuthLinkReplacePopupEntity entity = new AuthLinkReplacePopupEntity();
            // Only the three listed platforms set the top hint, the linked-account title and the
            // social icon; any other platform leaves those three fields null.
            switch (Summary.platformId)
            {
                case PlatformId.ANDROID:
                    entity.HintTopText = _localization.Get("account_found_hint_gp");
                    entity.TitleFBText = _localization.Get("account_data") + " " + _localization.Get("google_play");
                    entity.SocialIcon = _spriteManager.GetSprite("button_google_play");
                    break;
                case PlatformId.IOS:
                    entity.HintTopText = _localization.Get("account_found_hint_gc");
                    entity.TitleFBText = _localization.Get("account_data") + " " + _localization.Get("game_center");
                    entity.SocialIcon = _spriteManager.GetSprite("button_game_center");
                    break;
                case PlatformId.FACEBOOK:
                    entity.HintTopText = _localization.Get("account_found_hint_fb");
                    entity.TitleFBText = _localization.Get("account_data") + " " + _localization.Get("facebook");
                    entity.SocialIcon = _spriteManager.GetSprite("button_facebook");
                    break;
                default:
                    break;
            }
            entity.AvatarFBImage = _spriteManager.GetSprite(Summary.icon);
            entity.UserNameFBText = Summary.name;
            entity.PowerFBText = _localization.Get("power") + ":";
            entity.PowerValueFBText = Summary.rating + string.Empty;
            entity.LevelFBText = _localization.Get("townhall_lvl") + ":";
            entity.LevelValueFBText = string.Empty + Summary.CCLevel;
            entity.IslandFBText = _localization.Get(UIText.ARCH) + ":";
            entity.IslandValueFBText = _mapWorldManager.GetNameByServerId(Summary.serverId);
            entity.StartFBText = _localization.Get("join_date") + ":";
            entity.StartValueFBText = _timeFormat.DateFormatByServer(Summary.created,"dd/MM/yyyy");
            entity.DataLinkFBText = _localization.Get("link_date") + ":";
            entity.DataLinkValueFBText = _timeFormat.DateFormatByServer(Summary.linkedDate,"dd/MM/yyyy");
            entity.HintText = _localization.Get("account_found_rewrite");
            entity.TitleText = _localization.Get("current_account_data");
            entity.AvatarImage = _spriteManager.GetSprite(_playerInfo.UserAvatar);
            entity.UserNameText = _playerInfo.UserName;
            entity.PowerText = _localization.Get("power") + ":";
            entity.PowerValueText = string.Empty + _playerInfo.Rating;
            entity.LevelText = _localization.Get("townhall_lvl") + ":";
            entity.LevelValueText = TownhallLevel + string.Empty;
            entity.IslandText = _localization.Get(UIText.ARCH) + ":";
            entity.IslandValueText = _mapWorldManager.GetNameByServerId(_mapWorldManager.UserServerId);
            entity.StartText = _localization.Get("join_date") + ":";
            // Now is scaled by 86400, the number of seconds in a day, and CreateTime is
            // subtracted. For example, Now 2.5 and CreateTime 16000 give 216000 - 16000 = 200000,
            // truncated to long and formatted as the join date.
            long createTime = (long)(_serverTimeManager.Now * 86400d - _playerInfo.CreateTime);
            entity.StartValueText = _timeFormat.DateFormatByServer(createTime, "dd/MM/yyyy");
            entity.DataLinkText = _localization.Get("link_date") + ":";
            // A FirstLinkDate of 0 falls back to createTime, so the link date then equals the join
            // date shown above it.
            long localTime = (_linkedManager.FirstLinkDate == 0 ? createTime : _linkedManager.FirstLinkDate);
            entity.DataLinkValueText = _timeFormat.DateFormatByServer(localTime, "dd/MM/yyyy");
            entity.RewriteText = _localization.Get("rewrite");
            entity.CancelText = _localization.Get(UIText.Cancel);
            // The warning ends with the same localized word that RewriteHandler compares against,
            // which tells the player what to type.
            entity.Warning = _localization.Get("base_unlink_confirmation") + ": " + _localization.Get("confirm");
            // The input is cleared on each show, so text typed during an earlier showing cannot
            // pass the check.
            Target.InputField = string.Empty;
            Target.SetContent(entity);
        }

        public override void HideStart()
        {
            base.HideStart();
            // Runs for hides that RewriteHandler or CancelHandler did not start, such as a close
            // from elsewhere, so the caller still gets CancelCallback.
            if (!_ignoreCancel && WindowData != null && WindowData.CancelCallback != null)
            {
                WindowData.CancelCallback();
            }
        }

        /// <summary>
        /// Returns the level of the first Bastion in the user's location. It falls back to 1 when
        /// there is no user location, no building manager or no Bastion.
        /// </summary>
        private int TownhallLevel
        {
            get
            {
                Location location = _locationModel.User;
                if (location == null)
                {
                    return 1;
                }
                Locations.Managers.LocationBuildingManager manager = location.Get<Locations.Managers.LocationBuildingManager>();
                if (manager == null)
                {
                    return 1;
                }
                List<LocationBuilding> list = manager.GetByType(BuildingType.Bastion);
                if (list != null && list.Count > 0)
                {
                    return list[0].Level;
                }
                return 1;
            }
        }

        private void RewriteHandler()
        {
            // The trimmed text is written back before ShowWarning runs, so any value-change hide
            // set off by this write cannot clear the warning.
            Target.InputField = Target.InputField.Trim();
            // Case is ignored by lowering both sides. For example, if the localized word were
            // "OK", typing " ok " would pass after trimming.
            if (Target.InputField.ToLower() != _confirm.ToLower())
            {
                _notification.NotifyError("base_unlink_confirmation_link");
                Target.ShowWarning();
                return;
            }
            // This is set before ConfirmCallback and Close, so the hide that Close starts does not
            // also fire CancelCallback.
            _ignoreCancel = true;
            if (WindowData != null && WindowData.ConfirmCallback != null)
            {
                WindowData.ConfirmCallback();
            }
            Close();
        }

        private void CancelHandler()
        {
            // This is set before Close for the same reason: CancelCallback must run here once and
            // not again from HideStart.
            _ignoreCancel = true;
            if (WindowData != null && WindowData.CancelCallback != null)
            {
                WindowData.CancelCallback();
            }
            Close();
        }

        private void PauseHandler()
        {
            // An application pause dismisses the popup exactly as the Cancel button does.
            CancelHandler();
        }
    }
}
