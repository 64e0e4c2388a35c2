/*
 * Renders the clan assaults list from pooled row views and re-raises each row's clicks as
 * window-level events, so the mediator subscribes once instead of once per row.
 */
using UnityEngine;
using UnityEngine.UI;

using Core;

using Pirates.UI.Models;

using System;
using System.Collections.Generic;

using Utilities;

using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
    public sealed class AssaultsClanWindowView : LocalizedWindowViewWithModel<AssaultsClanWindowModel>
    {
        [SerializeField]
        private ComponentPoolFactory _contentPoolFactory;

        private OneListener<AssaultClanModel> _onItemClickListener = new OneListener<AssaultClanModel>();
        private OneListener<int> _onBtnInfoClickListener = new OneListener<int>();

        public event Action<AssaultClanModel> ITEM_CLICK
        {
            add { _onItemClickListener.Add(value); }
            remove { _onItemClickListener.Remove(value); }
        }

        public event Action<int> BTN_INFO_CLICK
        {
            add { _onBtnInfoClickListener.Add(value); }
            remove { _onBtnInfoClickListener.Remove(value); }
        }

        public override IEnumerable<UnityEngine.UI.ALocalizedField> LocalizedFields
        {
            // The true argument makes the search include inactive children, so localized fields on
            // hidden objects are returned as well.
            get { return base.GetComponentsInChildren<UnityEngine.UI.ALocalizedField>(true); }
        }
        
        protected override void OnApplyModel(AssaultsClanWindowModel model)
        {
            base.OnApplyModel(model);

            if (model == null)
            {
                return;
            }

            // Every pooled row is released before rebuilding, so the rows come back in the model's
            // order and none from the previous model stay on screen.
            _contentPoolFactory.ReleaseAllInstances();

            foreach (var item in model.Assaults)
            {
                var itemView = _contentPoolFactory.Get<AssaultClanItemView>();

                // Each row is registered for localization as it is taken from the pool.
                AddLocalizedField(itemView);

                // Subscribing on each Get is safe for a reused row: each event keeps one copy of a
                // handler.
                itemView.ITEM_CLICK += _onItemClickListener.Invoke;
                itemView.BTN_INFO_CLICK += _onBtnInfoClickListener.Invoke;
                itemView.Model = item;
            }
        }

        /// <summary>
        /// Left empty: the list is built only in OnApplyModel, and per-row changes are drawn by the
        /// row views themselves.
        /// </summary>
        protected override void OnModelChanged(AssaultsClanWindowModel model)
        {
        }
    }
}
