/*
 * Mediates the storm start-time window. On show it fills the localized title, subtitle and button
 * texts, switches on the first option and labels the options with five durations. Select passes
 * the index of the option that is on to the window data's Complete, and Cancel calls the data's
 * Cancel and then goes back. Both handlers skip the data call when the window data is missing or
 * of another type.
 */
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class MapStormSelectTimeWindowMediator : BaseWindowMediator<MapStormSelectTimeWindowView>
    {
        [Injection.Inject] private LocalizationManager _localizationManager;
        
        public override void Mediate(object value)
        {
            base.Mediate(value);
            
            this.Target.SELECT += this.TargetOnSelect;
            this.Target.CANCEL += this.TargetOnCancel;
        }

        public override void UnMediate()
        {
            this.Target.SELECT -= this.TargetOnSelect;
            this.Target.CANCEL -= this.TargetOnCancel;
            
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            this.Target.TitleLabel = _localizationManager.Get(UIText.STORM_BEGIN_UP);
            this.Target.SubTitle = _localizationManager.Get(UIText.STORM_BEGIN);
            
            this.Target.SelectButton = _localizationManager.Get(UIText.SELECT);
            this.Target.CancelButton = _localizationManager.Get(UIText.DISCARD);
            
            this.Target.SelectFirst();
            
            // Labels are assigned to toggles by position, so this order must match the view's
            // toggle array: index 0 is 5 minutes and index 4 is 8 hours. There must be no more
            // labels than toggles.
            this.Target.SetPlaceholderLabels(new[]
            {
                5 + " " + _localizationManager.Get(UIText.MINUTES),
                15 + " " + _localizationManager.Get(UIText.MINUTES),
                30 + " " + _localizationManager.Get(UIText.MINUTES),
                1 + " " + _localizationManager.Get(UIText.HOURS),
                8 + " " + _localizationManager.Get(UIText.HOURS),
            });
        }

        public MapStormSelectTimeData Data
        {
            get { return base.Data as MapStormSelectTimeData; }
        }
        
        private void TargetOnCancel ()
        {
            if (this.Data != null)
            {
                this.Data.Cancel();
            }

            // Back is called even when no data is present.
            this.Back();
        }

        private void TargetOnSelect ()
        {
            // This is an index into the label array above, for example 3 for the 1 hour option, or
            // -1 when no toggle is on.
            int complete = this.Target.Selected;

            if (this.Data != null)
            {
                this.Data.Complete(complete);
            }
        }
    }
}
