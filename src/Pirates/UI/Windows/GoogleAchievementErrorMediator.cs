/*
 * Mediator for the Google Play connection error popup. On show it sets the localized title, two
 * hint lines, the close label and an icon on the view, and it closes the window when the view
 * raises CLOSE.
 */
using Pirates.UI.Windows.GoogleAchievementErrorPopup;
using Utilities;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class GoogleAchievementErrorMediator : BaseWindowMediator<GoogleAchievementErrorView>
    {
        [Injection.Inject]
        private LocalizationManager _localization;
    
        [Injection.Inject]
        private ISpriteManager _spriteManager;
    
        public override void Mediate(object value)
        {
            base.Mediate(value);
            // This subscription is paired with the removal in UnMediate, so a later CLOSE from the
            // view no longer reaches this mediator once it is unmediated.
            Target.CLOSE += CloseHandler;
        }
    
        public override void UnMediate()
        {
            Target.CLOSE -= CloseHandler;
            base.UnMediate();
        }
    
        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localization.Get("connection_error");
        
            // The icon is fetched with GetAsyncSprite and passed to the view together with the
            // text.
            var sprite = _spriteManager.GetAsyncSprite("snap_google_play");
            Target.SetContent(_localization.Get("connection_error_hint_3"),
            _localization.Get("connection_error_hint_4"),
            _localization.Get(UIText.Close),
            sprite);
        }
    
        private void CloseHandler()
        {
            Close(false);
        }
    }
}
