/*
 * Registers GuiMenuManager as the IGuiMenuManager implementation under the name guiMenuManager.
 */
using Context;
using Injection;
using Pirates.GuiMenu;
using Pirates.Managers;
namespace Pirates.Extensions
{

	public class PiratesGuiMenuExtension : Context.IExtension
	{
		public void Extend(Context.IContext context)
		{
			context.Install(new Link<GuiMenuManager, IGuiMenuManager>("guiMenuManager"));
		}
	}
}
