/*
 * Manager subclass whose only member is an injected windows manager.
 */
using Injection;
using Records.Initialization;
using Locations;
using Records;
using Locations.Components;
using UI;
using Pirates;

namespace Pirates.Managers
{
	public class PopupDonateMenuManager : global::Managers.Manager
	{
		[Inject]
		private IWindowsManager _windowsManager;
	}
}
