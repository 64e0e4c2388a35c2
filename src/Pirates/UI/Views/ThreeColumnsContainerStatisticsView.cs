/*
 * Container row with an extra header row: the base drawing runs first, then the header view
 * receives the model's Header. The model must be a ThreeColumnsContainerStatisticsValue, or the
 * cast throws.
 */
using Core;
using Pirates.UI.Models;

namespace Pirates.UI.Views
{
    public sealed class ThreeColumnsContainerStatisticsView : ContainerStatisticsView
    {
        [UnityEngine.SerializeField] private ThreeColumnsStatisticsView _header;

        protected override void OnModelChanged(ContainerStatisticsValue arg)
        {
            base.OnModelChanged(arg);

            var model = (ThreeColumnsContainerStatisticsValue)arg;

            _header.Model = model.Header;
        }
    }
}
