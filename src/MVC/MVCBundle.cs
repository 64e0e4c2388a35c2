/*
 * Installs the configuration processor and the initialize, mediator and logger extensions into a
 * context in a single call.
 */
#region using

	using Context;
	using MVC.Configurations;
	using MVC.Initializations;
	using MVC.Mediator;
	using MVC.Logger;

#endregion

namespace MVC
{
	public class MVCBundle : IExtension
	{
		public MVCBundle ()
		{
		}

		public void Extend (IContext context) 
		{
			context.Install (
				new ConfigurationProcessor (),
				new InitializeExtension (),
				new MediatorExtension (),
				new LoggerExtension ()
			);
		}
	}
}
