/*
 * Statistics row with a middle column: it draws the base row, then shows MiddleValue. The model
 * must be a ThreeColumnsStatisticsValue, or the cast throws.
 */
namespace Pirates.UI.Views
{
    public sealed class ThreeColumnsStatisticsView : StatisticsView
    {
        [UnityEngine.SerializeField] private UnityEngine.UI.Text _txtMiddleValue;

        protected override void OnModelChanged(Pirates.UI.Models.StatisticsValue arg)
        {
            base.OnModelChanged(arg);

            var model = (Pirates.UI.Models.ThreeColumnsStatisticsValue)arg;

            this._txtMiddleValue.text = model.MiddleValue;
        }
    }
}
