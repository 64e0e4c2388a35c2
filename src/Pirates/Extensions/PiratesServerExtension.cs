/*
 * Installs a ServerRequestManager, a ServerRequest and a ServerTimeManager into the context
 * together in one call.
 */
using Net;
using Managers;
using Context;

namespace Pirates.Extensions
{
	public class PiratesServerExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new ServerRequestManager(), 
				new ServerRequest(), 
				new ServerTimeManager());
		}
	}
}
