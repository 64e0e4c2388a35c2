/*
 * Runs the VIP level-up popup. On show it checks that the window data is a VipLevelInfo, gives the
 * view localized strings and the VIP info, and starts a countdown from the remaining time. The
 * countdown advances on each timer tick from ShowStart until HideStart unsubscribes it. The info
 * button handler is attached from Mediate to UnMediate; it closes every window and queues an
 * action that opens the VIP window.
 */
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Utilities;
using IncreasingVIPLevelPopup.Data;
using Pirates.UI.Views;
using Types;

namespace Pirates.UI.Mediators
{
    public class IncreasingVIPLevelPopupMediator : BaseWindowMediator<IncreasingVIPLevelPopupView>
    {
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private TimerManager _timer;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private ActionManager _actionManager;

        private VipLevelInfo _data;
        /// <summary>
        /// Seconds left on the countdown, copied from the window data at each show and lowered on
        /// every tick.
        /// </summary>
        private float _currentBonusTime;

        private VipLevelEntity _vipLevelEntity = new VipLevelEntity();

        /// <summary>
        /// Refills the same cached entity with freshly localized strings on each read.
        /// </summary>
        private VipLevelEntity _vipLevelEntityProp
        {
            get
            {
                _vipLevelEntity.NewSilverVipUp = _localizationManager.Get("new_silver_vip_up");
                _vipLevelEntity.NewGoldVipUp = _localizationManager.Get("new_gold_vip_up");
                _vipLevelEntity.YouGot = _localizationManager.Get("you_got");
                _vipLevelEntity.Lvl = _localizationManager.Get(UIText.Lvls);
                _vipLevelEntity.NewVipStatus1 = _localizationManager.Get("new_vip_status_1");
                _vipLevelEntity.NewVipStatus2 = _localizationManager.Get("new_vip_status_2");
                _vipLevelEntity.Info = _localizationManager.Get(UIText.Info);
                _vipLevelEntity.CloseButton = _localizationManager.Get(UIText.Close);

                return _vipLevelEntity;
            }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target != null)
            {
                Target.OnInfoButtonClick += OnInfoButtonClick;
            }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _data = Data as VipLevelInfo;
            // Data of any other type closes the popup before the timer is subscribed.
            if(_data == null)
            {
                Close(false);
                return;
            }

            if (Target != null)
            {
                // The entity must be assigned before SetData, which returns early without it.
                Target.VipLevelEntity = _vipLevelEntityProp;
                Target.SetData(_data);

                _currentBonusTime = _data.RemainingTime;

                if(_timer != null)
                {
                    _timer.TICK += TICK;
                }
            }
        }

        public override void HideStart()
        {
            base.HideStart();

            if (_timer != null)
            {
                _timer.TICK -= TICK;
            }
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target != null)
            {
                Target.OnInfoButtonClick -= OnInfoButtonClick;
            }
        }

        private void TICK()
        {
            if(Target != null)
            {
                // Subtracts the timer's delta on each tick. With 60 seconds remaining and a 0.5
                // second delta, 59.5 is formatted and pushed to the timer label.
                _currentBonusTime -= _timer.DeltaTime;

                if (_timeFormat != null)
                {
                    Target.UpdateTimer(_timeFormat.BuildFormat(_currentBonusTime, false, true, true, true, true));
                }
            }
        }

        private void OnInfoButtonClick()
        {
            // Closes every window, this popup included, before queuing the VIP-window action.
            _windowManager.CloseAll();

            if(_actionManager != null)
            {
                _actionManager.AddAction(new ActionOpenVipWindow());
            }
        }
    }
}
