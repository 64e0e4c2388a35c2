/*
 * Opens the parallel-process window with the supplied data and returns false without calling
 * Complete itself.
 */
using Injection;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionExemptBuilder : ActionBase
    {
        [Inject]
        private IWindowsManager _windowsManager;
        
        private ParallelProcessWindowData _windowData;

        public ActionExemptBuilder(ParallelProcessWindowData data)
        {
            _windowData = data;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.PARALLEL_PROCESS, _windowData);
            return false;
        }
    }
}
