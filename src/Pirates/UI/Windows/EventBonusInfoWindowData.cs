/*
 * Carries the event model into the bonus info pop-up, whose mediator reads Event on show.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Windows
{
    public sealed class EventBonusInfoWindowData : WindowData
    {
        public readonly EventItemModel Event;

        public EventBonusInfoWindowData(EventItemModel @event)
        {
            Event = @event;
        }
    }
}
