/*
 * Carries the found account summary plus optional confirm and cancel callbacks to the window. The
 * parameterless constructor leaves all three null, and the other constructor defaults both
 * callbacks to null.
 */
using Net.Summary;
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class AuthFoundBaseWindowData : WindowData
    {
        public PlayServiceBindedSummary summary;
        public Callback ConfirmCallback;
        public Callback CancelCallback;

        public AuthFoundBaseWindowData() { }

        public AuthFoundBaseWindowData(PlayServiceBindedSummary summary, Callback confirmCallback = null, Callback cancelCallback = null)
        {
            this.summary = summary;
            this.ConfirmCallback = confirmCallback;
            this.CancelCallback = cancelCallback;
        }
    }
}
