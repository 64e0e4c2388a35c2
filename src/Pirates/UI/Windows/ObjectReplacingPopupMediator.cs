/*
 * Drives the object-replacing confirmation popup. On show it takes ObjectReplaceData from the
 * window data, subscribes to timer ticks, and fills the view with localized text and the data.
 * Each tick asks the data for the remaining time, updates the countdown, and closes the popup once
 * the time runs out. Confirming runs the supplied callback and then closes the popup. The tick
 * handler is removed in HideStart and the click handler in UnMediate.
 */
using Injection;
using UnityEngine;

using Pirates.Managers;
using Pirates.UI.ObjectReplace.Data;
using Pirates.Utilities;

namespace Pirates.UI.Windows
{
    public class ObjectReplacingPopupMediator : BaseWindowMediator<ObjectReplacingPopupView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private TimeFormat _timeFormat;
        [Inject]
        private global::Managers.ITimer _timer;

        private ObjectReplaceData _data;

        /// <summary>
        /// Builds a new localization object on each read, and returns null when no localization
        /// manager was injected.
        /// </summary>
        public ObjectReplaceLocalization Localization
        {
            get
            {
                if(_localizationManager == null)
                {
                    return null;
                }
                return new ObjectReplaceLocalization()
                {
                    Title = _localizationManager.Get("warning"),
                    Description = _localizationManager.Get("item_replace"),
                    Question = _localizationManager.Get("item_replace_confirm"),
                    ButtonText = _localizationManager.Get(UIText.OK)
                };
            }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.OnConfirmClick += OnConfirmClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.OnConfirmClick -= OnConfirmClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _data = Data as ObjectReplaceData;
            if(_data == null)
            {
                _windowManager.Close(Id, false);
            }

            if(_timer != null)
            {
                _timer.TICK += TICK;
            }

            Target.SetLocalization(Localization);
            Target.SetData(_data);
        }

        public override void HideStart()
        {
            base.HideStart();

            if (_timer != null)
            {
                _timer.TICK -= TICK;
            }
        }

        /// <summary>
        /// Runs the caller's confirm callback before closing, and does nothing when no data was
        /// set.
        /// </summary>
        private void OnConfirmClick()
        {
            if(_data == null)
            {
                return;
            }

            _data.OnConfirmAction();
            Close(false);
        }

        /// <summary>
        /// Each tick calls ProgressAction for the remaining time. A value of 0 or less, for example
        /// when the boost has just finished, closes the popup. Otherwise the time is formatted and
        /// sent to the view, which also updates its slider.
        /// </summary>
        private void TICK()
        {
            if(Target != null)
            {
                if(_data == null || _data.ProgressAction == null)
                {
                    return;
                }

                var timeLeft = _data.ProgressAction();
                if(timeLeft <= 0)
                {
                    Close(false);
                    return;
                }

                if(_timeFormat != null)
                {
                    Target.UpdateTimer(_timeFormat.BuildFormat(timeLeft, false, true, true, true, true));
                }
            }
        }
    }
}
