/*
 * Shows a no-troops warning whose subtitle depends on the march type in MapNoTroopWindowData; the
 * button closes the window and queues an action to create troops for a march.
 */
namespace Pirates.UI.Mediators
{
    using Injection;
    using Map;
    using Pirates.Managers;
    using UI.Views;
    using ActionManager = global::Managers.ActionManager;

    public class MapNoTroopWindowMediator : BaseWindowMediator<MapNoTroopsWindowView>
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ActionManager _actionManager;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.NAVIGATE += TargetOnNavigate;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.NAVIGATE -= TargetOnNavigate;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localizationManager.Get("warning");
            // Only Spy has its own subtitle key; every other type shares the generic one.
            switch (Data.Type)
            {
                case MarchCreateType.Spy:
                    Target.SubTitle = _localizationManager.Get("no_availlable_troops_13");
                    break;
                default:
                    Target.SubTitle = _localizationManager.Get(UIText.NO_AVAILLABLE_TROOPS);
                    break;
            }

            Target.Description = _localizationManager.Get(UIText.TROOPS_CREATE_IN_TAVERN);
            Target.ButtonLabel = _localizationManager.Get(UIText.Move);
        }

        private void TargetOnNavigate()
        {
            Close(false);
            _actionManager.AddAction(new ActionCreateTroopsToMarch());
        }

        /// <summary>
        /// Hides the base Data; "as" gives null for other data types, and ShowStart reads Type from
        /// it, so the window needs MapNoTroopWindowData.
        /// </summary>
        public MapNoTroopWindowData Data
        {
            get { return base.Data as MapNoTroopWindowData; }
        }
    }
}
