/*
 * Installs an InitializeProcessor with attribute lookup turned on and registers the Initialize
 * attribute so that marked methods can be found.
 */
#region using

	using Context;

#endregion

namespace MVC.Initializations
{
	public class InitializeExtension : IExtension
	{
		public InitializeExtension ()
		{

		}

		public void Extend (IContext context) 
		{
			context.Install (new InitializeProcessor (true));
			context.Injector.DescriptionProvider.MapAttribute<Initialize>();
		}
	}
}
