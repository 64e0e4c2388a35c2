/*
 * Runs a text-entry popup. The caller passes MessagePopupData with localization keys, options and
 * callbacks. On show the mediator fills the view; afterwards the send button looks active only
 * while the input counts as changed and is not blank. Sending passes the trimmed text to
 * SendCallback and closes the popup, while the close button calls CancelCallback.
 */
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
    public class MessagePopupData : WindowData
    {
        public string TitleKey;
        public string MessageKey;
        public string WarningKey;
        public string SendKey;

        /// <summary>
        /// MultiLine defaults to true; SendOnlyOnChange defaults to false, which sets IgnoreChange
        /// so that unedited text already counts as changed.
        /// </summary>
        public bool MultiLine = true;

        public bool SendOnlyOnChange;

        public SendCallback SendCallback;
        public CancelCallback CancelCallback;
    }

    public class MessagePopupMediator : BaseWindowMediator<MessagePopupView>
    {

        [Injection.Inject]
        private LocalizationManager _localization;

        [Injection.Inject]
        private INotificationManager _notification;


        private MessagePopupData _data;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            this.Target.SEND += SendHandler;
            this.Target.INPUT += InputHandler;
        }

        public override void UnMediate()
        {
            this.Target.SEND -= SendHandler;
            this.Target.INPUT -= InputHandler;

            base.UnMediate();
        }

        private void InputHandler(string text)
        {
            // Text made only of spaces trims to length 0, so the button looks inactive even after
            // an edit.
            this.Target.ActiveButtonSend = this.Target.Changed && text.Trim().Length != 0;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            this._data = this.Data as MessagePopupData;
            if (this._data == null)
            {
                return;
            }

            // Change tracking is ignored unless the caller asked to send only after an edit.
            this.Target.IgnoreChange = !this.SendData.SendOnlyOnChange;

            this.Target.TitleLabel = this._localization.Get(this.SendData.TitleKey);
            this.Target.IsMultiLine = this.SendData.MultiLine;

            string message = this._localization.Get(this.SendData.MessageKey);
            string warning = this._localization.Get(this.SendData.WarningKey);
            string send = this._localization.Get(this.SendData.SendKey);

            this.Target.SetContent(message, warning, send);

            // SetContent has just reset the change flag and cleared the input, so this call sets
            // the initial inactive look.
            this.InputHandler(string.Empty);
        }

        private void SendHandler()
        {
            string pattern = this.Target.Message.Trim();
            // The same test as InputHandler is repeated here, because ActiveButtonSend only
            // changes the button's look; a failed send shows an error and keeps the popup open.
            if (!this.Target.Changed || pattern.Length == 0)
            {
                this._notification.NotifyError(UIText.NameError);
                return;
            }

            if (this.SendData.SendCallback != null)
            {
                this.SendData.SendCallback(pattern);
            }
            this.Close(false);
        }

        protected override void OnCloseButton()
        {
            base.OnCloseButton();
            // CancelCallback runs only from the close button; a successful send does not call it.
            if (this.SendData.CancelCallback != null)
            {
                this.SendData.CancelCallback();
            }
        }



        public MessagePopupData SendData
        {
            get { return this._data; }
        }
    }
}
