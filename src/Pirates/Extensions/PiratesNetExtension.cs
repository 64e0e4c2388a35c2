/*
 * Installs three network objects into the context in one call: NetListener, ErrorListener and
 * NetConnection instances.
 */
using Injection;
using Net;
using Pirates.Managers;

namespace Pirates.Extensions
{
	public class PiratesNetExtension : Context.IExtension 
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new NetListener(),
				new ErrorListener(),
				new NetConnection());
		}
	}
}
