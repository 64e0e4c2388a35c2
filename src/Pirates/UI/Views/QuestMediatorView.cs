/*
 * Pairs one tab mediator with its view and carries IsDataAdded, which the window mediator sets
 * after filling the tab and clears to force a refill.
 */
using Pirates.UI.Mediators;

namespace Pirates.UI.Views
{
    public class QuestMediatorView
    {
        private QuestTabBaseMediator _mediator;
        private QuestTabBaseView _view;

        public QuestMediatorView (QuestTabBaseMediator tabMediator, QuestTabBaseView tabView)
        {
            _mediator = tabMediator;
            _view = tabView;
        }

        public QuestTabBaseView View
        {
            get { return _view; }
        }

        public QuestTabBaseMediator Mediator
        {
            get { return _mediator; }
        }

        /// <summary>
        /// Starts false.
        /// </summary>
        public bool IsDataAdded { get; set; }
    }
}
