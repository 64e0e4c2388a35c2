/*
 * Shows a list of entrance reports and keeps their "time ago" labels current. ShowStart rebuilds
 * the rows from the window data and subscribes to the timer's TICK. Each tick reformats every
 * row's stored TimeAgo, and HideStart unsubscribes.
 */
using Injection;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;

namespace Pirates.UI.Mediators
{
    public class ReportAtTheEntranceMediator : Managers.BaseWindowMediator<ReportAtTheEntranceView>
    {
        [Inject] private TimeFormat _timeFormat;
        [Inject] private global::Managers.ITimer _timer;
        [Inject] private global::Utilities.ISpriteManager _spriteManager;

        public override void ShowStart()
        {
            base.ShowStart();

            // Clears before the type check, so old rows leave the screen even when the data is
            // missing or of another type.
            Target.ClearReports();
            var windowData = Data as ReportAtTheEntranceWindowData;
            if (windowData == null) return;
            
            foreach (var item in windowData.Reports)
            {
                Target.AddReport(item, _spriteManager.GetSprite(item.ClanGerb));
            }
            
            // Subscribed only when valid data arrived; otherwise no tick refresh runs.
            _timer.TICK += OnTick;
        }

        public override void HideStart()
        {
            base.HideStart();
            _timer.TICK -= OnTick;
        }

        private void OnTick()
        {
            foreach (var view in Target.Collection)
            {
                // The same stored TimeAgo number is formatted on every tick, and the formatter
                // produces the displayed text.
                view.UpdateTimeAgo(_timeFormat.BuildTimeForMessage(view.Data.TimeAgo));
            }
        }
    }
}
