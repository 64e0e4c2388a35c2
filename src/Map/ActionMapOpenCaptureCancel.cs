using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Mediators;

namespace Map
{
    /// <summary>
    /// Opens the window that cancels a deposit march at the given coordinates.
    /// </summary>
    public class ActionMapOpenCaptureCancel : ActionBase
    {
        [Inject] private IWindowsManager _windowsManager;

        private readonly Point _coords;

        public ActionMapOpenCaptureCancel(Point coords)
        {
            _coords = coords;
        }

        public override bool Do()
        {
            _windowsManager.Open(WindowId.MAP_DEPOSIT_MARCH_CANCEL, 
                new MapDepositMarchCancelWindowData(_coords));
            
            return true;
        }
    }
}
