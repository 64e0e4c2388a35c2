/*
 * Carries the linked-account summary and optional confirm and cancel callbacks that
 * AuthLinkReplacePopupMediator invokes. The parameterless constructor leaves all three null, and
 * the mediator null-checks each one before use.
 */
using Net.Summary;
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class AuthLinkReplaceWindowData : WindowData
    {
        public PlayServiceBindedSummary summary;
        public Callback ConfirmCallback;
        public Callback CancelCallback;

        public AuthLinkReplaceWindowData() { }

        public AuthLinkReplaceWindowData(PlayServiceBindedSummary summary, Callback confirmCallback = null, Callback cancelCallback = null)
        {
            this.summary = summary;
            this.ConfirmCallback = confirmCallback;
            this.CancelCallback = cancelCallback;
        }
    }
}
