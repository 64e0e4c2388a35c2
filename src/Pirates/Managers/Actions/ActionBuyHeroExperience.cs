/*
 * Opens the buy-and-use window in hero-experience mode, filled with the hero's current level and
 * experience range, and waits for its outcome. Do subscribes to the hero's experience change and
 * to the window hide event, then returns false, so the result arrives later through Complete. Any
 * experience change completes with success. Hiding the window completes with whether the hero
 * reached the required level. Dispose removes both subscriptions.
 */
using Injection;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionBuyHeroExperience : ActionBase
    {
        [Inject]
        protected IWindowsManager _windowsManager;

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private HeroManager _heroManager;

        private WindowId _windowId;

        private WindowData _windowData;

        /// <summary>
        /// The required hero level. The second constructor sets it to -1, which makes every hero
        /// level pass the check on hide.
        /// </summary>
        private int _requirementLevel;

        public ActionBuyHeroExperience(int requirementLevel, WindowId windowId, WindowData windowData = null)
        {
            _windowId = windowId;
            _windowData = windowData;
            _requirementLevel = requirementLevel;
        }

        public ActionBuyHeroExperience(WindowId windowId, WindowData windowData = null)
        {
            _windowId = windowId;
            _windowData = windowData;
            _requirementLevel = -1;
        }

        public override bool Do()
        {
            ExperienceInfo experienceInfo = _heroManager.ExperienceInfo;
            _heroManager.OnChangeExperience += HeroManagerOnOnChangeExperience;
            _windowsManager.HIDE += WindowsManagerOnHide;
            BuyAndUseObjectData dData = new BuyAndUseObjectData()
            {
                Title = _localizationManager.Get("hero_lvl_increase"),
                AdditionalTitleText = _localizationManager.Get("hero_exp"),
                ActionType = global::Types.ItemActionType.HeroExp,
                ResourceID = -1,
                HeroExpTitle = "hero_lvl_current",
                State = ViewState.HeroExp,
                MinProgressValue = experienceInfo.MinLevelPoint,
                CurrentLevel = experienceInfo.Level,
                TotalLevelPoints = experienceInfo.MaxLevelPoint,
                CurrentPoints = experienceInfo.CurrentPoint,
                SortType = SortType.Ordinary
            };

            // The caller's window id and data are passed as the PathWindow argument.
            _windowsManager.Open(WindowId.BUY_AND_USE_OBJECT, dData, new PathWindow() { Id = _windowId, data = _windowData});
            return false;
        }

        private void WindowsManagerOnHide(WindowId windowId)
        {
            if (windowId == WindowId.BUY_AND_USE_OBJECT)
            {
                // With _requirementLevel 10, a level-9 hero gives Complete(false) and a level-10
                // hero gives Complete(true). Hides of other windows are ignored.
                Complete(_heroManager.Level >= _requirementLevel);
            }
        }

        private void HeroManagerOnOnChangeExperience()
        {
            // Success comes from any experience change, without comparing against
            // _requirementLevel.
            Complete(true);
        }

        public override void Dispose()
        {
            base.Dispose();
            _heroManager.OnChangeExperience -= HeroManagerOnOnChangeExperience;
            _windowsManager.HIDE -= WindowsManagerOnHide;
        }
    }
}
