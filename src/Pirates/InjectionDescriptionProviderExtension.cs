/*
 * Implements both the synchronous and the async extension interfaces. Each form reads the
 * injector's DescriptionProvider into a local, and the async form yields no steps.
 */
using Injection;
using MVC;
using System.Collections;

namespace Pirates
{
	public class InjectionDescriptionProviderExtension : Context.IExtension, Context.IAsyncExtension
	{
		public IEnumerable AsyncExtend(Context.IContext context)
		{
			var provider = context.Injector.DescriptionProvider;
			yield break;
		}

		public void Extend(Context.IContext context)
		{
			var provider = context.Injector.DescriptionProvider;
		}
	}
}
