/*
 * Installs three service objects, a MobileTrackedManager, the crash handlers and the analytics
 * helper, each through its own Install call.
 */
using Context;
using Injection;
using Pirates.Managers;

using Pirates;
using Integration;
using Integration.CrashAnalitics;

namespace Pirates.Extensions
{
	public class PiratesServicesExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(new MobileTrackedManager());
			context.Install(new CrashHandlers());
			context.Install(new AnalyticHelper());
		}
	}
}
