/*
 * Binds the bottom bar's two count bubbles to the post and clan help managers. Mediate subscribes
 * to their change events and sets both bubbles at once. Unmediate unsubscribes and drops the view.
 * Mediate has to come first, because the handlers write to the view it stores.
 */
using Pirates.Managers;

namespace Pirates.UI
{
    /// <summary>
    /// Keeps the bottom bar's count bubbles in step with their managers: unread mail (reports,
    /// dialogs and system messages together) and the clan members' help requests.
    /// </summary>
    public class BaseHudBottomBubbleMediator
    {
        [Injection.Inject] private PostManager _postManager;
        [Injection.Inject] private ClanHelpManager _clanHelpManager;

        private BaseHudBottomView _view;

        public void Mediate(BaseHudBottomView view)
        {
            _view = view;
            _postManager.CHANGE_UNREAD_REPORTS += MailChangeHandler;
            _postManager.CHANGE_UNREAD_DIALOGS += MailChangeHandler;
            _postManager.CHANGE_UNREAD_SYSTEM += MailChangeHandler;
            _clanHelpManager.CHANGE += ClanHelpChangeHandler;
            // Sets both bubbles from the current counts without waiting for a change event.
            MailChangeHandler();
            ClanHelpChangeHandler();
        }

        public void Unmediate()
        {
            _postManager.CHANGE_UNREAD_REPORTS -= MailChangeHandler;
            _postManager.CHANGE_UNREAD_DIALOGS -= MailChangeHandler;
            _postManager.CHANGE_UNREAD_SYSTEM -= MailChangeHandler;
            _clanHelpManager.CHANGE -= ClanHelpChangeHandler;
            _view = null;
        }

        private void MailChangeHandler()
        {
            // The three unread counts share one bubble: 2 reports, 0 dialogs and 1 system message
            // show 3, and a total of 0 hides it.
            int count = _postManager.UnreadReports + _postManager.UnreadDialogs + _postManager.UnreadSystemMessages;
            _view.MainBubbleView.Visible = count > 0;
            _view.MainBubbleView.SetValue = count;
        }

        private void ClanHelpChangeHandler()
        {
            int count = _clanHelpManager.AnotherUserHelpsCount;
            _view.ClanHelpBubbleView.Visible = count > 0;
            _view.ClanHelpBubbleView.SetValue = count;
        }
    }
}
