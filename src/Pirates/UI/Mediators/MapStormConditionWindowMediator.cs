/*
 * Fills the storm conditions window with its title, its hint and three condition rows. Each row
 * shows a localized description and whether that condition is met, taken from MapStormManager for
 * the window's coordinates.
 */
using Injection;
using Map;
using Pirates.Managers;

namespace Pirates.UI.Mediators
{
    public class MapStormConditionWindowMediator : BaseWindowMediator<Views.MapStormConditionWindowView>
    {
        [Inject]
        private LocalizationManager _localizationManager;
        
        [Inject]
        private MapStormManager _mapStormManager;

        public MapStormConditionWindowMediator()
        {  
        }

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localizationManager.Get(UIText.STORM_CONDITIONS_UP);
            Target.SubTitle = _localizationManager.Get(UIText.STORM_CONDITIONS_HINT);

            // Reads indexes 0 to 2 directly, so AvailableStorm must return at least three
            // conditions. Each Description is used as a localization key. Data must be a
            // MapStormWindowData, or Data.Coords fails.
            MapStormCondition[] conditions = _mapStormManager.AvailableStorm(Data.Coords);
            Target.ConditionTitle1 = _localizationManager.Get(conditions[0].Description);
            Target.ConditionTitle2 = _localizationManager.Get(conditions[1].Description);
            Target.ConditionTitle3 = _localizationManager.Get(conditions[2].Description);

            Target.IsConditionToggled1 = conditions[0].Condition;
            Target.IsConditionToggled2 = conditions[1].Condition;
            Target.IsConditionToggled3 = conditions[2].Condition;
        }

        /// <summary>
        /// Hides the base Data with a typed version, cast with `as`.
        /// </summary>
        public MapStormWindowData Data
        {
            get { return base.Data as MapStormWindowData; }
        }
    }
}
