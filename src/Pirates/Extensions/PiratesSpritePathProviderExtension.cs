/*
 * Registers sprite loading: a preloader-spinner loader for one atlas path at 10 frames per second
 * as AsyncPreloaderData, AsyncSpriteProvider linked as IAsyncSpriteTextureProvider, and
 * AsyncSpriteManager passed by type.
 */
using UnityEngine;
using Context;
using Tasks;

namespace Pirates.Extensions
{
	public class PiratesSpritePathProviderExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			
			var spinnerLink =  new AsyncPreloaderDataLoader("GUI/Atlases/ui_animations/ui_anim_small_preloader")
				{
					Fps = 10
				};
			context.Install(new Context.Link(spinnerLink, typeof(AsyncPreloaderData)));
			context.Install(new Context.Link<AsyncSpriteProvider, IAsyncSpriteTextureProvider>());
			context.Install(typeof(AsyncSpriteManager));
		}
	}
}
