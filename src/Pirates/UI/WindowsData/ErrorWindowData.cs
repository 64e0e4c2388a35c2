/*
 * Window data for an error window, carrying its message text.
 */
namespace Pirates.UI.WindowsData {
    using Managers;

    public class ErrorWindowData : WindowData {
        public string Message;
    }
}
