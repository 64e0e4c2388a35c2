/*
 * Installs the window mediator manager, the mediator configuration and the windows state manager
 * into the given context by type.
 */
using Context;
using MVC.UI;

namespace Pirates.Managers
{
	public class WindowsContextExtensions : IExtension
	{
		public void Extend( IContext context )
		{
            context.Install( typeof( WindowMediatorManager ) );
			context.Install( typeof( WindowMediatorConfiguration ) );
            context.Install( typeof ( WindowsStateManager ) );
		}


	}
}
