/*
 * Extension that installs the window mediator manager and the window mediator configuration types
 * into a context.
 */
using Context;

namespace MVC.UI
{
    public class WindowsContextExtensions : IExtension
    {
        public void Extend(IContext context)
        {
            context.Install(typeof (WindowMediatorManager));
            context.Install(typeof(WindowMediatorConfiguration));
        }
    }
}
