/*
 * Popup view for the captain chest reward. It builds one pooled ItemCaptainChestRewardView per
 * entry in the model's reward list, switches between a timer state and a claim state, and forwards
 * button presses to subscribers. Unity button clicks pass through private handlers into
 * OneListener-backed events, which are wired in OnEnable and cleared in OnDisable. Info taps from
 * each cell are relayed upward through ITEM_INFO together with the cell's RectTransform. The info
 * bubble is shown on request, and it is hidden and re-parented under this view when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class CaptainChestUpPopupView : LocalizedWindowViewWithModel<CaptainChestUpPopupModel>
    {
        /// <summary>
        /// Each event is backed by a OneListener; subscribing and unsubscribing go straight to that
        /// listener's Add and Remove.
        /// </summary>
        public event Action<ItemLevelCount, RectTransform> ITEM_INFO
        { 
            add { _itemInfoListener.Add(value); }
            remove { _itemInfoListener.Remove(value); }
        }  
        
        public event Action BTN_GET_REWARD_CLICK
        { 
            add { _onBtnGetRewardClickListener.Add(value); }
            remove { _onBtnGetRewardClickListener.Remove(value); }
        }

        public event Action BTN_CLOSE_CLICK
        { 
            add { _onBtnCloseClickListener.Add(value); }
            remove { _onBtnCloseClickListener.Remove(value); }
        }
        
        [SerializeField] private global::Utilities.ComponentPoolFactory _gridRewardsPoolFactory;
        [SerializeField] private Text _txtTimer;
        [SerializeField] private ButtonBehaviour _btnGetReward;
        [SerializeField] private ButtonBehaviour _btnClose;
        [SerializeField] private GameObject _spinerWrapper;
        [SerializeField] private GameObject _mainContentWrapper;
        [SerializeField] private BubbleInfoView _bubbleInfoView;
        
        private OneListener<ItemLevelCount, RectTransform> _itemInfoListener = new OneListener<ItemLevelCount, RectTransform>();
        private OneListener _onBtnGetRewardClickListener = new OneListener();
        private OneListener _onBtnCloseClickListener = new OneListener();
        protected override void OnEnable()
        {
            base.OnEnable();
            _btnGetReward.onClick.AddListener(OnBtnGetRewardHandler);
            _btnClose.onClick.AddListener(OnBtnCloseHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Clearing the buttons on disable stops OnEnable from stacking another handler on each
            // re-enable, which would make one click fire the event several times.
            _btnGetReward.onClick.RemoveAllListeners();
            _btnClose.onClick.RemoveAllListeners();
        }

        public override IEnumerable<ALocalizedField> LocalizedFields { get { return GetComponentsInChildren<ALocalizedField>(true); } }

        protected override void OnApplyModel(CaptainChestUpPopupModel model)
        {
            base.OnApplyModel(model);

            if (model == null)
            {
                return;
            }
            
            // All pooled cells are released first, so applying a model again replaces the grid
            // instead of appending to it.
            _gridRewardsPoolFactory.ReleaseAllInstances();
            foreach (var voListReward in model.GridRewards)
            {
                var rewardUI = _gridRewardsPoolFactory.Get<ItemCaptainChestRewardView>();
                AddLocalizedField(rewardUI);
                rewardUI.Model = voListReward;
                // A cell's info tap goes to OnButtonClick, which re-raises it to this view's
                // ITEM_INFO subscribers.
                rewardUI.ITEM_INFO += OnButtonClick;
            }
        }

        protected override void OnModelChanged(CaptainChestUpPopupModel model)
        {
            // When IsAvailable is true, the grid and the get-reward button show. When it is false,
            // they hide and the timer block and the close button show instead.
            var available = model.IsAvailable;
            // The timer text's grandparent is toggled, so the whole timer container hides, not
            // just the label.
            _txtTimer.transform.parent.parent.gameObject.SetActive(!available);
            
            _gridRewardsPoolFactory.gameObject.SetActive(available);
            
            _btnClose.gameObject.SetActive(!available);
            _btnGetReward.gameObject.SetActive(available);
            
            _txtTimer.text = model.LabelRemainingTime;
        }
        
        /// <summary>
        /// Write-only. True shows the spinner wrapper and hides the main content, and false does
        /// the reverse. Either wrapper is skipped if it is unassigned.
        /// </summary>
        public bool SetActiveSpiner
        {
            set
            {
                if (this._spinerWrapper)
                {
                    this._spinerWrapper.SetActive(value);
                }

                if (this._mainContentWrapper)
                {
                    this._mainContentWrapper.SetActive(!value);
                }
            }
        }
        
        public void ShowInfoBubble(string text, RectTransform transf)
        {
            if (!_bubbleInfoView)
            {
                return;
            }
            // The bubble is activated before SetData gets the text and the anchor rect.
            _bubbleInfoView.gameObject.SetActive(true);
            _bubbleInfoView.SetData(text, transf);
        }

        protected override void OnCloseBtnHandler()
        {
            base.OnCloseBtnHandler();
            
            // The bubble is hidden and moved back under this view's transform only if it is
            // assigned, whatever its parent was while it was shown.
            if (_bubbleInfoView)
            {
                _bubbleInfoView.gameObject.SetActive(false);
                _bubbleInfoView.transform.parent = transform;
            }
        }
        
        private void OnButtonClick(ItemLevelCount item, RectTransform rect)
        {
            _itemInfoListener.Invoke(item, rect);
        }
        
        private void OnBtnGetRewardHandler()
        {
            _onBtnGetRewardClickListener.SafeInvoke();
        }

        private void OnBtnCloseHandler()
        { 
            _onBtnCloseClickListener.SafeInvoke();
        }
    }
}
