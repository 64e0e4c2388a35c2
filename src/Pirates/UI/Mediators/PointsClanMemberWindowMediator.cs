/*
 * Fills the clan members' points window from a top-players list. On show it subscribes to top
 * updates, stores the key of the clan statistics top for the given competition object, and
 * requests that top. Updates with any other key are ignored. Members with a positive rating come
 * first, sorted by points in descending order, followed by a null separator and the members with
 * zero rating. Clicking a member's info button queues an action that opens that player's info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Managers;
using Net.Summary;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Types;
using Utilities;

namespace Pirates.UI.Mediators
{
    public sealed class PointsClanMemberWindowMediator : LocalizedWindowMediator<PointsClanMemberWindowView>
    {
        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private CompetitionManager _competitionManager;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private TopManager _topManager;

        private PointsClanMemberWindowModel _model;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _model = new PointsClanMemberWindowModel();

            Target.ON_BTN_INFO_CLICK += OnBtnInfoClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ON_BTN_INFO_CLICK -= OnBtnInfoClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            var data = Data as PointsClanMemberWindowData;

            _topManager.OnTopPlayerUpdate += TopManagerOnTopPlayerUpdate;
            _model.Key = TopManager.GetKey(TopPlayersType.Players, TopType.ClanStatistics, data.CompetitionObjectId, 0);
            _topManager.UpdateClanMembersTop(data.CompetitionObjectId, 0);
        }

        public override void HideStart()
        {
            base.HideStart();
            _topManager.OnTopPlayerUpdate -= TopManagerOnTopPlayerUpdate;
        }

        private void TopManagerOnTopPlayerUpdate(TopUserSummary[] topUserSummaries, string key)
        {
            // Other tops share this event, so only the key computed in ShowStart is accepted.
            if (false == _model.Key.Equals(key))
                return;

            // Members with a negative rating fall into neither list and are dropped.
            var total = new List<TopUserSummary>(topUserSummaries.Where(temp => temp.rating > 0));
            var notReady = new List<TopUserSummary>(topUserSummaries.Where(temp => temp.rating == 0));

            _model.Members.Clear();
            _model.Members.AddRange(total.ConvertAll(temp => ConvertPointsClanMember(temp)));
            _model.Members.SortByDescending(temp => temp.Points);

            // The separator and the zero-rated members are added only when someone has points, so
            // a clan where everyone has zero comes out empty and the view shows its warning.
            // Example: ratings 5, 0, 12 give 12, 5, null, 0.
            if (total.Count > 0)
            {
                _model.Members.Add(null); // For show empty delimiter
                _model.Members.AddRange(notReady.ConvertAll(temp => ConvertPointsClanMember(temp)));
            }

            Target.Model = _model;
        }

        private PointsClanMemberItemModel ConvertPointsClanMember(TopUserSummary data)
        {
            // Avatar and localized clan status are resolved here, so item views only display them.
            return new PointsClanMemberItemModel(data)
            {
                Avatar = _spriteManager.GetSprite(data.icon),
                ClanStatus = _localizationManager.Get(ClanMemberStatus.GetStatusText(data.status)),
            };
        }

        private void OnBtnInfoClick(int userId)
        {
            _actionManager.AddAction(new ActionOpenPlayerInfo(userId));
        }
    }
}
