/*
 * Common base for every tab view, bound to the shared pool, march and garrison model type.
 */
using Pirates.UI.Models;

namespace Pirates.UI.Views
{
    public abstract class PoolMarchGarrisonsTabView : Core.BehaviourWithModel<PoolMarchGarrisonModel>
    {
        protected PoolMarchGarrisonsTabView()
        {
        }
    }
}
