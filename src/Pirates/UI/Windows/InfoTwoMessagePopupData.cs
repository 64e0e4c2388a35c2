/*
 * Window data for a popup with a title, two messages and one button. The mediator localizes the
 * key fields, and the two callbacks are optional.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class InfoTwoMessagePopupData : WindowData
    {
        public string TitleKey;
        public string MessageTopKey;
        public string MessageBottomKey;
        public string ButtonLabel;

        /// <summary>
        /// Run after confirm, before the popup closes.
        /// </summary>
        public InfoPopupCallback ConfirmCallback;
        /// <summary>
        /// Run by the mediator after the base close-button handling.
        /// </summary>
        public InfoPopupCallback CloseCallback;

        public InfoTwoMessagePopupData() { }

        public InfoTwoMessagePopupData(string titleKey, string messageTopKey, string messageBottomKey, string buttonLabel, InfoPopupCallback confirmCallback = null, InfoPopupCallback closeCallback = null)
        {
            TitleKey = titleKey;
            MessageTopKey = messageTopKey;
            MessageBottomKey = messageBottomKey;
            ButtonLabel = buttonLabel;
            ConfirmCallback = confirmCallback;
            CloseCallback = closeCallback;
        }
    }
}
