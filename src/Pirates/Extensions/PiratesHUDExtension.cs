/*
 * Links HUDManager to IHUDManager under the name hudManager in the context.
 */
using Injection;
using MVC.HUD;
using Pirates.Managers;

namespace Pirates.Extensions
{
	public class PiratesHUDExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new Context.Link<HUDManager, IHUDManager>("hudManager"));
						
		}
	}
}
