/*
 * Links WindowsManager to IWindowsManager as windowsManager, and registers a SpriteManagerProvider
 * instance as ISpriteManager under the name spriteManager.
 */
using Context;
using Injection;
using MVC;
using Pirates.Managers;
using Utilities;

namespace Pirates.Extensions
{

	public class PiratesWindowExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new Context.Link<WindowsManager, IWindowsManager>("windowsManager"));
			context.Install(new Link(new SpriteManagerProvider(), typeof(ISpriteManager), "spriteManager"));
		}
	}
}
