/*
 * Drives the error popup. While mediated, it listens for the view's reload request. When the show
 * finishes, it fills in the button label and the message. On reload, it asks the reconnection
 * manager to reload the application.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class ErrorPopupMediator : BaseWindowMediator<ErrorPopupView>
    {
        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private ApplicationReconnectionManager _applicationReconnectionManager;

        private ErrorWindowData ErrorData
        {
            get { return Data as ErrorWindowData; }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            // Paired with the removal in UnMediate, so reload handlers do not pile up across
            // mediations.
            Target.RELOAD += TargetOnReload;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.RELOAD -= TargetOnReload;
        }

        public override void ShowEnd()
        {
            if (Target != null)
            {
                Target.ButtonLabel = _localizationManager.Get("reconnect");
                // Without ErrorWindowData or a message, the view keeps whatever message it already
                // shows.
                if (ErrorData != null && ErrorData.Message != null)
                {
                    Target.Message = ErrorData.Message;
                }
            }
            base.ShowEnd();
        }

        protected override void OnIntentClose()
        {
            base.OnIntentClose();
        }

        private void TargetOnReload()
        {
            _applicationReconnectionManager.ReloadApplication();
        }
    }
}
