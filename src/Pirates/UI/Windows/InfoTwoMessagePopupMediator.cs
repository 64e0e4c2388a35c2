/*
 * Fills the two-message popup from its window data when shown and handles its two exits. Confirm
 * runs ConfirmCallback, then closes; the close button runs the base handling, then CloseCallback.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
    public class InfoTwoMessagePopupMediator : BaseWindowMediator<InfoTwoMessagePopupView>
    {
        [Inject]
        private LocalizationManager _localization;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CONFIRM += ConfirmHandler;
        }

        public override void UnMediate()
        {
            Target.CONFIRM -= ConfirmHandler;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // With data of another type, the view keeps whatever text it already had.
            if (InfoData == null)
            {
                return;
            }

            Target.TitleLabel = _localization.Get(InfoData.TitleKey);
            Target.SetContent(_localization.Get(InfoData.MessageTopKey), _localization.Get(InfoData.MessageBottomKey), _localization.Get(InfoData.ButtonLabel));
        }

        /// <summary>
        /// Null whenever Data is not an InfoTwoMessagePopupData, so every use checks for null.
        /// </summary>
        private InfoTwoMessagePopupData InfoData
        {
            get { return Data as InfoTwoMessagePopupData; }
        }

        private void ConfirmHandler()
        {
            if (InfoData != null && InfoData.ConfirmCallback != null)
            {
                InfoData.ConfirmCallback();
            }
            // Closes even when no data or callback is present.
            Close(false);
        }

        protected override void OnCloseButton()
        {
            base.OnCloseButton();
            if (InfoData != null && InfoData.CloseCallback != null)
            {
                InfoData.CloseCallback();
            }
        }
    }
}
