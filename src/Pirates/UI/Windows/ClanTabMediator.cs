/*
 * Fills the clan tab of the clan window. Show reads the clan named by Data.ClanId from ClanManager
 * and builds one ClanMemberEntity per member, plus labels and button flags. It passes these to
 * ClanTabView and subscribes to the view's clicks; a CLAN_INFO update for the same clan runs Show
 * again. Clicks turn into actions: opening a player's info, opening the player menu, opening the
 * edit window or leaving the clan.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanTabMediator : ClanInfoContainerBaseMediator
    {
        [Injection.Inject]
        private ClanManager _clanManager;
        [Injection.Inject]
        private LocalizationManager _localize;
        [Injection.Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        [Injection.Inject]
        private global::Managers.ActionManager _actionManager;
        [Injection.Inject]
        private PlayerInfo _playerInfo;
        [Injection.Inject]
        private Pirates.Utilities.TimeFormat _timeFormat;
        [Injection.Inject]
        private IWindowsManager _windowManager;

        private ClanTabView _view;

        public ClanTabMediator (ClanTabView view)
        {
            _view = view;
        }

        #region public
        public override void Show ()
        {
            base.Show();

            _clanManager.CLAN_INFO += ClanInfoHandler;

            var entity = new ClanTabEntity();

            entity.Edit = _localize.Get(UIText.Edit);
            entity.Leave = _localize.Get("clan_leave");

            var info = _clanManager.GetClan(Data.ClanId);

            entity.Description = info.description;
            // Leave is offered only on the player's own clan, and edit is offered there only when
            // CanEditClan accepts the player's clan status.
            entity.EnableLeave = info.id == _playerInfo.ClanId;
            if (entity.EnableLeave)
                entity.EnableEdit = global::Types.ClanMemberStatus.CanEditClan(_playerInfo.ClanStatus);
            else
                entity.EnableEdit = false;

            var items = new System.Collections.Generic.List<ClanMemberEntity>();

            for (int i = 0; i < info.members.Length; i++)
            {
                var record = info.members[i];

                var item = new ClanMemberEntity();

                item.UserId = record.id;
                item.Name = record.name;
                item.Icon = _spriteManager.GetSprite(record.icon);

                item.IsInline = record.isOnline;
                item.LastOnline = _timeFormat.BuildFormat(record.lastOnline, false, true, true, true, true);
                item.MemberStatus = _localize.Get(global::Types.ClanMemberStatus.GetStatusText(record.status));

                item.Rating = "" + record.rating;
                item.RatingTitle = _localize.Get("power") + ":";

                // Marks the local player's row so the item view shows its own-row layout.
                item.MySelf = record.id == _playerInfo.UserId;

                items.Add(item);
            }

            // Flags the final row so its bottom divider is hidden; with no members no row is
            // flagged.
            if (items.Count > 0)
                items[items.Count - 1].LastObject = true;

            entity.List = items;

            _view.SetContent(entity);

            _view.INFO += InfoHandler;
            _view.PLACEHOLDER += PlaceholderHandler;
            _view.EDIT += EditHandler;
            _view.LEAVE += LeaveHandler;
        }

        /// <summary>
        /// Only the CLAN_INFO subscription is removed here.
        /// </summary>
        public override void Hide ()
        {
            _clanManager.CLAN_INFO -= ClanInfoHandler;
        }

        public override void Dispose ()
        {
            Hide();       
        }
        #endregion

        #region private
        /// <summary>
        /// Summaries for other clans are ignored; one for the shown clan rebuilds the whole tab.
        /// </summary>
        private void ClanInfoHandler (global::Records.Initialization.ClanSummary summary)
        {
            if (Data.ClanId == summary.id)
                Show();
        }

        private void LeaveHandler ()
        {
            _actionManager.AddAction(new Pirates.Managers.Actions.ActionClanLeave());
        }

        private void EditHandler ()
        {
            // Edit window data is copied from the current clan record.
            var data = new ClanEditWindowData();
            var info = _clanManager.GetClan(Data.ClanId);
            data.ClanType = (int)info.type;
            data.ClanId = info.id;
            data.Description = info.description;
            data.RegionKey = info.region;

            // The clan tab is stored in the shared Data before that Data goes into the PathWindow
            // handed to the edit window along with WindowId.CLAN.
            Data.TabId = ClanTabId.CLAN;
            _windowManager.Open(WindowId.CLAN_EDIT, data, new Pirates.Managers.PathWindow(WindowId.CLAN, Data));
        }

        private void InfoHandler (int userId)
        {
            _actionManager.AddAction(new Pirates.Managers.Actions.ActionOpenPlayerInfo(userId));
        }

        /// <summary>
        /// Placeholder clicks open the player menu for that member in the shown clan.
        /// </summary>
        private void PlaceholderHandler (int userId)
        {
            _clanManager.OpenPlayerMenu(Data.ClanId, userId);
        }
        #endregion   
    }
}
