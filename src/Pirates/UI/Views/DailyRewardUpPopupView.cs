/*
 * Popup view for the daily reward. On model apply it rebuilds the pooled grid with one
 * ItemDailyRewardView per reward entry and sets the header text. It forwards get-reward button
 * presses to BTN_GET_REWARD_CLICK subscribers, attaching the button handler in OnEnable and
 * removing all listeners in OnDisable.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class DailyRewardUpPopupView : LocalizedWindowViewWithModel<DailyRewardUpPopupModel>
    {
        public event Action BTN_GET_REWARD_CLICK
        { 
            add { _onBtnGetRewardClickListener.Add(value); }
            remove { _onBtnGetRewardClickListener.Remove(value); }
        }
        
        [SerializeField] private global::Utilities.ComponentPoolFactory _gridRewardsPoolFactory;
        [SerializeField] private Text _txtRewardHeader;
        [SerializeField] private ButtonBehaviour _btnGetReward;
        
        private OneListener _onBtnGetRewardClickListener = new OneListener();
        
        protected override void OnEnable()
        {
            base.OnEnable();
            _btnGetReward.onClick.AddListener(OnBtnGetRewardHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Without this clearing, each re-enable would add another handler and a single click
            // would raise the event more than once.
            _btnGetReward.onClick.RemoveAllListeners();
        }

        public override IEnumerable<ALocalizedField> LocalizedFields { get { return GetComponentsInChildren<ALocalizedField>(true); } }

        protected override void OnApplyModel(DailyRewardUpPopupModel model)
        {
            base.OnApplyModel(model);

            if (model == null)
            {
                return;
            }
            
            // Releasing first makes each apply replace the grid; otherwise a second apply would
            // keep the old cells next to the new ones.
            _gridRewardsPoolFactory.ReleaseAllInstances();
            foreach (var voListReward in model.GridRewards)
            {
                var rewardUI = _gridRewardsPoolFactory.Get<ItemDailyRewardView>();
                AddLocalizedField(rewardUI);
                rewardUI.Model = voListReward;
            }
            
            // The header is set after the grid, and only when the model is non-null.
            _txtRewardHeader.text = model.RewardHeaderName;
        }

        /// <summary>
        /// Nothing is refreshed here; the display is written only in OnApplyModel.
        /// </summary>
        protected override void OnModelChanged(DailyRewardUpPopupModel model)
        {
        }


        private void OnBtnGetRewardHandler()
        {
            _onBtnGetRewardClickListener.SafeInvoke();
        }
    }
}
