/*
 * Mediator that fills a ButtonsPopupView from ButtonsPopupData when the window shows, and passes
 * the popup's button and close events on to the callbacks held in that data.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using Injection;

namespace Pirates.UI.Mediators
{
    public class ButtonsPopupMediator : BaseWindowMediator<ButtonsPopupView>
    {
        [Inject]
        LocalizationManager _localization;

        public ButtonsPopupData InfoData { get { return Data as ButtonsPopupData; } }

        public override void ShowStart()
        {
            base.ShowStart();

            // Data as ButtonsPopupData gives null when the data is missing or of another type, so
            // the view is left unfilled and unsubscribed.
            if (null == InfoData)
                return;

            Target.TitleLabel = _localization.Get(InfoData.TitleKey);
            string msg1 = _localization.Get(InfoData.MessageKey1);
            string msg2 = _localization.Get(InfoData.MessageKey2);
            string buttonKey = _localization.Get(InfoData.ButtonKey);
            Target.SetContent(msg1, msg2, buttonKey);

            Target.BUTTON += ButtonHandler;
        }

        /// <summary>
        /// Runs CallAction, if set, before closing the window.
        /// </summary>
        private void ButtonHandler()
        {
            if (InfoData != null && InfoData.CallAction != null)
            {
                InfoData.CallAction.Invoke();
            }

            Close(false);
        }

        /// <summary>
        /// CloseCallback, if set, runs after the base close handling.
        /// </summary>
        protected override void OnCloseButton()
        {
            base.OnCloseButton();

            if (InfoData != null  && InfoData.CloseCallback != null)
            {
                InfoData.CloseCallback.Invoke();
            }
        }
    }
}
