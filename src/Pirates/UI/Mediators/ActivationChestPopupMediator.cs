/*
 * Fills the single-chest activation popup when it is shown, taking the item record from
 * ActivationChestPopupData. Text and icon are set independently, each only if its injected manager
 * is present. Nothing happens if the data is of another type or the view is missing.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Utilities;
using Injection;

namespace Pirates.UI.Mediators
{
    public class ActivationChestPopupMediator : BaseWindowMediator<ActivationChestPopupView>
    {
        #region Injections

        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocalizationManager _localizationManager;

        #endregion
        public override void ShowStart()
        {
            base.ShowStart();

            var temp = Data as ActivationChestPopupData;
            if (temp != null && Target != null)
            {
                if (_localizationManager != null)
                {
                    // The title joins the localized TitleKey, a space and the item's type. The
                    // description shows the item level as a plain number rather than localized
                    // text.
                    Target.TitleLabel = _localizationManager.Get(temp.TitleKey) + string.Format(" {0}", temp.Item.type);
                    Target.Name = _localizationManager.Get(temp.Item.name);
                    Target.Description = temp.Item.level.ToString();
                }

                if (_spriteManager != null)
                {
                    Target.Icon = _spriteManager.GetSprite(temp.Item.image);
                }
            }
        }
    }
}
