/*
 * Installs a single ServerPushNotificationManager instance into the context, without an interface
 * link or name.
 */
using Injection;
using Integration;
using Pirates.Managers;

namespace Pirates.Extensions
{
	public class PiratesNPBindingExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new ServerPushNotificationManager());
						
		}
	}
}
