/*
 * Window data telling whether the log window opens with the debug console. The flag is false by
 * default and fixed after construction.
 */
namespace Pirates.UI.WindowsData
{
    public class LogWindowMediatorData : Managers.WindowData, ILogWindowMediatorData
    {
        public LogWindowMediatorData(bool isOpenWithDebugConsole = false)
        {
            IsOpenWithDebugConsole = isOpenWithDebugConsole;
        }

        public bool IsOpenWithDebugConsole { get; private set; }
    }
}
