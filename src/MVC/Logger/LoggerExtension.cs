/*
 * Installs a link from Logger to ILogger with the key "logger".
 */
namespace MVC.Logger
{
	using Context;

	public class LoggerExtension : IExtension
	{
		public LoggerExtension()
		{

		}

		public void Extend (IContext context)
		{
			context.Install( new Link<Logger,ILogger>("logger"));
		}
	}
}
