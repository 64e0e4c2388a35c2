/*
 * Fills the clan info window from the clan manager's cached clan summary and turns the view's
 * clicks into game actions. ShowStart subscribes to CLAN_INFO and then calls Open. Open builds a
 * ClanInfoEntity with the header texts, the join button state and one row per member, and pushes
 * it to the view. When a CLAN_INFO event arrives for the clan being shown, Open runs again. Join
 * clicks are routed by clan type to an immediate join or a join request, and both are refused with
 * an error if the player already has a clan. Clicks on a member row open that player's info or the
 * clan manager's player menu.
 */
using Common.Data;
using Injection;
using Records.Initialization;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Records;
using Pirates.Utilities;
using System;

namespace Pirates.UI.Windows
{
    public class ClanInfoWindowMediator : BaseWindowMediator<ClanInfoWindowView>
    {
        [Inject]
        private ClanManager _clanManager;
        [Inject]
        private LocalizationManager _localize;
        [Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Inject]
        private global::Managers.ActionManager _actionManager;
        [Inject]
        private PlayerProfile _playerProfile;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private IWindowsManager _windowManager;
        [Inject]
        private global::Net.ServerRequest _serverRequest;
        [Inject]
        private global::Records.Initialization.RegionRecordMap _regionRecordMap;
        [Inject]
        private GerbManager _gerbManager;
        [Inject]
        private INotificationManager _notification;

        /// <summary>
        /// This holds the id of the clan being shown. It is copied from InfoData on every Open,
        /// even when the summary is missing, so later CLAN_INFO replies and join actions still know
        /// which clan to use.
        /// </summary>
        private int _clanId;

        /// <summary>
        /// This is the summary found by the last Open. It is null until the clan manager has the
        /// clan, and join clicks are ignored while it is null.
        /// </summary>
        private ClanSummary _summary;
        
        public ClanInfoWindowMediator()
        {
        }

        public ClanInfoData InfoData
        {
            get
            {
                // This is null when the window was opened with data of another type.
                return Data as ClanInfoData;
            }
        }

        public override void Mediate(object value)
        {
            // View events are tied to Mediate and UnMediate, so they stay subscribed across hide
            // and show. CLAN_INFO is tied to ShowStart and HideStart instead.
            base.Mediate(value);
            
            Target.INFO += InfoHandler;

            Target.PLACEHOLDER += PlaceholderHandler;
            
            Target.JOIN += ClickJoinHandler;
        }

        public override void UnMediate()
        {
            Target.INFO -= InfoHandler;
            
            Target.PLACEHOLDER -= PlaceholderHandler;
            
            Target.JOIN -= ClickJoinHandler;

            base.UnMediate();
        }
        
        private void ClickJoinHandler()
        {
            // A click before the summary has loaded does nothing, and so does a click on a closed
            // clan, because neither branch matches ClanClose.
            if (_summary == null)
                return;

            if (_summary.type == ClanType.ClanOpen)
                JoinHandler();
            else if(_summary.type == ClanType.ClanInvitation)
                JoinRequestHandler();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _clanManager.CLAN_INFO += ClanInfoHandler;

            // Open runs after the subscription, so a clan summary that is not cached yet still
            // fills the window when its CLAN_INFO event arrives.
            Open();
        }

        private void Open ()
        {
            var entity = new ClanInfoEntity();

            entity.Join = _localize.Get("join");

            // The clan manager may return null here if it has not received this clan yet.
            _summary = _clanManager.GetClan(InfoData.ClanId);

            _clanId = InfoData.ClanId;

            // With no summary the view keeps whatever content it had until the clan info arrives.
            if (_summary == null)
            {
                UnityEngine.Debug.Log("Clan Info not set Clan Id or no clanInfo summary");
                return;
            }

            Target.TitleLabel = _summary.name;

            entity.GerbEntity = _gerbManager.GetGerb(_summary.icon);
        
            entity.Rating = string.Empty + _summary.rating;
        
            var key = _regionRecordMap.GetNameByKey(_summary.region);
            entity.Region = _localize.Get(key);
        
            entity.Type = _clanManager.GetClanType(_summary.type);
        
            // The member count is shown against the manager's cap; for example, 12 members with a
            // cap of 30 shows "12/30".
            entity.Member = _summary.members.Length + "/" + _clanManager.MaxClanMembers;
        
            entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(_summary.region));
        
            entity.RatingTitle = _localize.Get("power") + ":";
        
            entity.RegionTitle = _localize.Get("clan_region_select") + ":";
        
            entity.TypeTitle = _localize.Get("clan_type") + ":";
        
            entity.MemberTitle = _localize.Get("clan_players") + ":";

            // For the player's own clan, the label becomes the leave text, but the button group is
            // hidden (EnableJoin false), not grayed, and ButtonColor is left unset.
            if (_playerProfile.PlayerInfo.HasClan && _summary.id == _playerProfile.PlayerInfo.ClanId)
            {
                entity.Join = _localize.Get("clan_leave");
                entity.EnableJoin = false;
                entity.IsGray = false;
            }
            else
            {
                // For other clans: an open clan gets an orange "join" button, an invitation clan
                // gets a blue "join_invite" button, and a closed clan hides the buttons while
                // keeping the "join" label set at the start of Open.
                switch (_summary.type)
                {
                    case ClanType.ClanOpen:
                        entity.EnableJoin = true;
                        entity.Join = _localize.Get("join");
                        entity.ButtonColor = _spriteManager.GetSprite("button_orange");
                        break;
                    case ClanType.ClanInvitation:
                        entity.Join = _localize.Get("join_invite");
                        entity.ButtonColor = _spriteManager.GetSprite("button_blue");
                        entity.EnableJoin = true;
                        break;
                    case ClanType.ClanClose:
                        entity.ButtonColor = _spriteManager.GetSprite("button_orange");
                        entity.EnableJoin = false;
                        break;
                }

                // The button is grayed whenever the player already belongs to a clan, matching the
                // error that the join handlers raise in that case.
                entity.IsGray = _playerProfile.PlayerInfo.HasClan;
            }

            entity.Description = _summary.description;

            var list = new System.Collections.Generic.List<ClanMemberEntity>();

            for (int i = 0; i < _summary.members.Length; i++)
            {
                var member = _summary.members[i];

                var item = new ClanMemberEntity();

                item.UserId = member.id;

                item.Name = member.name;

                item.Icon = _spriteManager.GetSprite(member.icon);

                item.IsInline = member.isOnline;

                // The last-online time goes through TimeFormat.BuildFormat with a fixed set of
                // flags for every row.
                item.LastOnline = _timeFormat.BuildFormat(member.lastOnline, false, true, true, true, true);

                item.MemberStatus = _localize.Get(global::Types.ClanMemberStatus.GetStatusText(member.status));

                item.Rating = string.Empty + member.rating;

                item.RatingTitle = _localize.Get("power") + ":";

                list.Add(item);
            }

            // Only the last row is flagged, and only when the list is not empty.
            if (list.Count > 0)
                list[list.Count - 1].LastObject = true;

            entity.List = list;

            Target.SetContent(entity);
        }
        
        public override void HideStart()
        {
            base.HideStart();

            _clanManager.CLAN_INFO -= ClanInfoHandler;
        }
        
        private void ClanInfoHandler(ClanSummary summary)
        {
            // Summaries for other clans are ignored, so replies for unrelated clans do not
            // overwrite this window.
            if (summary.id == _clanId)
                Open();
        }
        
        private void JoinRequestHandler()
        {
            // This handler is reached only for invitation clans. For the player's own clan it
            // queues a leave, for any other clan while the player is in one it shows an error, and
            // otherwise it sends a join request.
            if (_playerProfile.PlayerInfo.HasClan && _clanId == _playerProfile.PlayerInfo.ClanId)
            {
                _actionManager.AddAction(new Pirates.Managers.Actions.ActionClanLeave());
            }
            else if (_playerProfile.PlayerInfo.HasClan)
            {
                _notification.NotifyError(UIText.ClanRequestErrorIn);
            }
            else     
                _actionManager.AddAction(new Pirates.Managers.Actions.ActionClanJoinRequest(_clanId));
        }
                
        private void JoinHandler()
        {
            // Joining an open clan is refused while the player is in any clan; otherwise a join
            // action for _clanId is queued.
            if (_playerProfile.PlayerInfo.HasClan)
            {
                _notification.NotifyError(UIText.ClanRequestErrorIn);
            }
            else      
                _actionManager.AddAction(new Pirates.Managers.Actions.ActionClanJoin(_clanId));
        }

        /// <summary>
        /// The user id comes from the member row that raised INFO in the view.
        /// </summary>
        private void InfoHandler(int userId)
        {
            _actionManager.AddAction(new Pirates.Managers.Actions.ActionOpenPlayerInfo(userId));
        }
        
        private void PlaceholderHandler(int userId)
        {
            // The clan id is passed along with the user id, so the player menu is opened in the
            // context of the clan being shown.
            _clanManager.OpenPlayerMenu(_clanId, userId);
        }
    }
}
