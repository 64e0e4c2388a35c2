/*
 * Sets up timing services in a context. A single TickManager is installed as ITick and also drives
 * a new TimerManager, which is installed under its own type and linked to ITimer.
 */
using Context;
using Managers;

namespace MVC.Extensions
{
    public class TimerExtension : IExtension
    {
        #region IExtension implementation

        public void Extend (IContext context)
        {
            TickManager tickManager = new TickManager ();

            context.Install (new Link (tickManager, typeof(ITick)));
            context.Install (new Link (new TimerManager (tickManager), typeof(TimerManager)));
            context.Install (new Link<TimerManager, ITimer> ());
        }

        #endregion
    }
}
