/*
 * Mediates the unit-creation window, which has a creation tab and a bonuses tab. Mediate creates
 * and injects one child mediator per tab and binds each one to its part of the window view.
 * ShowEnd and HideEnd pass Show and Hide on to both children, and UnMediate releases them. Tab
 * titles are localized only when the language has changed since the last show, and every show
 * reselects the first tab.
 */
using Assets.Scripts.UI.Windows.SelectForCreateTroopsWindow.Mediators;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class SelectForCreateTroopsWindowMediator : BaseWindowMediator<SelectForCreateTroopsWindowView>
    {
        #region Injections
        [Inject]
        private IInjector _injector;
        [Inject]
        private LocalizationManager _localizationManager;
        #endregion

        #region Private Variables
        SelectForCreateTroopsMediator _selectForCreateMediator;
        SelectForCreateBonusMediator _bonusMediator;
        string _currentLanguage;
        #endregion

        public override void Mediate(object value)
        {
            base.Mediate(value);
            _selectForCreateMediator = new SelectForCreateTroopsMediator();
            _bonusMediator = new SelectForCreateBonusMediator();

            _injector.Inject(_selectForCreateMediator);
            _injector.Inject(_bonusMediator);

            _selectForCreateMediator.Mediate(Target.SelectForCreate);
            _bonusMediator.Mediate(Target.BonusContainer);

            // Registers the creation container under a UI link key so it can be looked up from
            // outside this window.
            LinkUIKey(UILinkKey.SelectForCreateTroopsContainerView, Target.SelectForCreate);
        }

        public override void UnMediate()
        {
            base.UnMediate();
            _selectForCreateMediator.Unmediate();
            _bonusMediator.Unmediate();
        }

        public override void ShowEnd()
        {
            base.ShowEnd();

            _selectForCreateMediator.Show();
            _bonusMediator.Show();

            if(_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }

            // Index 0 makes the creation tab the current tab whenever the window finishes showing.
            Target.TabComponent.SelectedTabIndex = 0;
        }

        public override void HideEnd()
        {
            base.HideEnd();
            _selectForCreateMediator.Hide();
            _bonusMediator.Hide();
        }

        private void Localize()
        {
            Target.TitleLabel = _localizationManager.Get("unit_creation");
            Target.SetCreationTabText(_localizationManager.Get(UIText.CREATION_UNIT));
            Target.SetBunusTabText(_localizationManager.Get("bonuses"));
        }
    }
}
