/*
 * Window view that lists clan members in a table and serves as the table's data source. A model
 * change shows a warning when the list is empty and the table otherwise, then reattaches this view
 * as the data source. Null entries become blank separator cells. Other entries reuse or create
 * member cells, which are registered as localized fields and forward info clicks to
 * ON_BTN_INFO_CLICK.
 */
using Core;
using System;
using System.Collections.Generic;
using Tacticsoft;
using Pirates.Managers;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class PointsClanMemberWindowView : LocalizedWindowViewWithModel<PointsClanMemberWindowModel>, ITableViewDataSource
    {
        public event Action<int> ON_BTN_INFO_CLICK
        {
            add { _onBtnInfoClickListener.Add(value); }
            remove { _onBtnInfoClickListener.Remove(value); }
        }

        private readonly OneListener<int> _onBtnInfoClickListener = new OneListener<int>();

        [SerializeField]
        private TableView _clanMembers;

        [SerializeField]
        private GameObject _goWarningContainer;

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        protected override void OnModelChanged(PointsClanMemberWindowModel model)
        {
            // A clan whose members all have zero rating arrives here with an empty list, so the
            // warning shows.
            _goWarningContainer.SetActive(model.Members.Count == 0);
            _clanMembers.gameObject.SetActive(model.Members.Count > 0);
            _clanMembers.DataSource = this;
        }

        public int GetNumberOfRowsForTableView(ITableView tableView)
        {
            return Model != null ? Model.Members.Count : 0;
        }

        public ITableViewCell GetCellForRowInTableView(ITableView tableView, int row)
        {
            var model = Model.Members[row];
            // The mediator inserts a null entry between members with points and those without;
            // that row gets a blank cell instead of a member cell.
            if (null == model)
            {
                return GetEmptyCellForRowInTableView(tableView, row);
            }

            // Only new cells are localized and wired, so a reused cell does not gain a second info
            // click handler.
            var cell = _clanMembers.Get<PointsClanMemberItemView>();
            if (null == cell)
            {
                cell = _clanMembers.Create<PointsClanMemberItemView>();
                AddLocalizedField(cell);
                cell.ON_BTN_INFO_CLICK += _onBtnInfoClickListener.Invoke;
            }

            cell.Model = model;

            return cell;
        }

        private ITableViewCell GetEmptyCellForRowInTableView(ITableView tableView, int row)
        {
            // Separator cells carry no model, so a reused one is returned as it is.
            var cell = _clanMembers.Get<PointsClanEmptyMemberItemView>();
            if (null == cell)
            {
                cell = _clanMembers.Create<PointsClanEmptyMemberItemView>();
                AddLocalizedField(cell);
            }

            return cell;
        }
    }
}
