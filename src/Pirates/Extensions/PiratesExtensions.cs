/*
 * Bundles the game's extensions into one installer. Extend passes thirteen extension and processor
 * instances to the context in a single Install call, covering logging, HUD, menus, server, push
 * notifications, networking, game state, windows, prefab paths, notifications, the map and sprite
 * paths.
 */
using Injection;
using Pirates.GuiMenu;
using Pirates.Managers;

namespace Pirates.Extensions
{
	public class PiratesExtensions : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(
				new PiratesLoggerExtension(),
				new PiratesHUDExtension(),
				new PiratesGuiMenuExtension(),
				new PiratesServerExtension(),
				new PiratesNPBindingExtension(),
				new PiratesNetExtension(),
				new PiratesGameStateExtenstion(),
				new Processors.NetConnectionProcessor(),
				new PiratesWindowExtension(),
				new PiratesPrefabPathExtenstion(),
				new PiratesNotificationExtension(),
				new Map.MapExtension(),
				new PiratesSpritePathProviderExtension());
		}
	}
}
