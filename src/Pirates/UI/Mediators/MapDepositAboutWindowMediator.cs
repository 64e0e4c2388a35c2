/*
 * Drives the deposit info window. ShowStart fills the title, texts and close button with localized
 * strings. The view's CLOSE event is subscribed in Mediate, removed in UnMediate, and closes the
 * window.
 */
#region

using Injection;
using Pirates.Managers;
using Pirates.UI.Views;

#endregion

namespace Pirates.UI.Mediators
{
    public class MapDepositAboutWindowMediator : BaseWindowMediator<MapDepositAboutWindowView>
    {
        #region Variables Injection

        [Inject] private LocalizationManager _localization;

        #endregion

        #region Methods

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CLOSE += TargetOnClose;
        }
        
        /// <summary>
        /// Passes false to Close, whereas the march cancel mediator passes true when its deposit is
        /// missing or disposed.
        /// </summary>
        private void TargetOnClose()
        {
            Close(false);
        }

        /// <summary>
        /// Unsubscribing here matches the subscription in Mediate, so the view no longer calls into
        /// this mediator after it is released.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();
            Target.CLOSE -= TargetOnClose;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get(UIText.MAP_GEMS_PRODUCTION);
            Target.Description = _localization.Get(UIText.MAP_GEMS_PRODUCTION_DESCR_1);
            Target.SubTitle = _localization.Get(UIText.MAP_GEMS_PRODUCTION_DESCR_2);
            Target.TopInfo = _localization.Get(UIText.MAP_GEMS_PRODUCTION_DESCR_3);
            Target.BottomInfo = _localization.Get(UIText.MAP_GEMS_PRODUCTION_DESCR_4);
            Target.ButtonClose = _localization.Get(UIText.Close);
        }

        #endregion
    }
}
