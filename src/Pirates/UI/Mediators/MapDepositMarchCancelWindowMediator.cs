/*
 * Keeps the march cancel window in step with the deposit garrison at one map point. ShowStart sets
 * localized labels and calls OnChange, which looks up the deposit, listens for grid and march
 * changes there and starts the timer tick. Each tick copies the deposit's progress and remaining
 * time into the view. The window closes itself when the deposit is missing or disposed,
 * OnIntentClose removes the subscriptions, and the view's CANCEL event cancels the deposit's
 * march.
 */
#region

using Injection;
using Map;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;
using Managers;

#endregion

namespace Pirates.UI.Mediators
{
    public class MapDepositMarchCancelWindowMediator : BaseWindowMediator<MapDepositMarchCancelWindowView>
    {
        #region Variables Injection

        [Inject] private MapUserMarchManager _mapUserMarchManager;

        [Inject] private MapMarchManager _mapMarchManager;

        [Inject] private LocalizationManager _localizationManager;

        [Inject] private MapUserDepositManager _mapUserDepositManager;

        [Inject] private MapUserDepositGarrisonManager _mapUserDepositGarrisonManager;
        
        [Inject] private MapGridManager _mapGridManager;

        [Inject] private TimerManager _timerManager;

        [Inject] private TimeFormat _timeFormat;

        #endregion

        #region Variables

        /// <summary>
        /// Last deposit found by OnChange. The tick and TargetOnCancel read it, and both do nothing
        /// while it is null.
        /// </summary>
        private DepositResourceCollect _deposit;

        #endregion

        #region Methods

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CANCEL += TargetOnCancel;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.CANCEL -= TargetOnCancel;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localizationManager.Get(UIText.MARCH_CANCEL_UP);
            Target.TimeTitle = _localizationManager.Get(UIText.MARCH_CANCEL_4);
            Target.SubTitle = _localizationManager.Get(UIText.MARCH_CANCEL_3);
            Target.Description = _localizationManager.Get(UIText.MARCH_CANCEL_5);
            Target.CancelButton = _localizationManager.Get(UIText.RETURN);
            OnChange();
        }

        private void OnChange()
        {
            var deposit = _mapUserDepositGarrisonManager.Get(Data.Coords);
            // Every call adds these handlers and the tick handler again; each event keeps one copy of
            // a handler, so OnIntentClose removes them all.
            _mapGridManager.User.Subscribe(Data.Coords).CHANGE += OnChange;
			_mapMarchManager.User.Subscribe(Data.Coords).CHANGE += OnChange;

            // With no deposit at the coordinates there is nothing to show, so the window closes
            // instead of starting ticks.
            if (deposit != null)
            {
                _deposit = deposit;
                _timerManager.TICK += TimerManagerOnTick;
            }
            else
            {
                Close(true);
            }
        }

        private void TimerManagerOnTick()
        {
            if (_deposit != null)
            {
                // A disposed deposit keeps its reference here, so the flag is checked on each tick
                // before Percent and RemainingTime are read.
                if (_deposit.Disposed)
                {
                	Close(true);
                }
                else
                {
                    Target.Progress = _deposit.Percent;
                    Target.Time = _timeFormat.BuildFormat(_deposit.RemainingTime, false, true, true, true, true);
                }
            }
        }

        /// <summary>
        /// Removes the tick handler and both change handlers before the base close runs, so no
        /// later callback reaches a closed window.
        /// </summary>
        protected override void OnIntentClose()
        {
            _timerManager.TICK -= TimerManagerOnTick;
            _mapGridManager.User.Subscribe(Data.Coords).CHANGE -= OnChange;
			_mapMarchManager.User.Subscribe(Data.Coords).CHANGE -= OnChange;
            base.OnIntentClose();
        }

        /// <summary>
        /// Casts with as, so window data of another type gives null and the first Data.Coords read
        /// throws.
        /// </summary>
        public MapDepositMarchCancelWindowData Data
        {
            get { return base.Data as MapDepositMarchCancelWindowData; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Cancels through the march manager using the deposit's MarchId. Before OnChange has found
        /// a deposit, the click is ignored.
        /// </summary>
        private void TargetOnCancel()
        {
            if (_deposit != null)
            {
                _mapUserMarchManager.CancelMarch(_deposit.MarchId);
            }
        }

        #endregion
    }
}
