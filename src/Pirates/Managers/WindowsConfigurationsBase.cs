/*
 * Registers a window id's mediator type, window type, full-screen and unload flags in the injected
 * id map, without binding any prefab.
 */
using Context;
using Injection;
using Pirates.UI.Components;
using MVC.UI;

namespace Pirates.Managers
{
	public class WindowsConfigurationsBase
	{
        [Inject]
        private WindowIdMap _idMap;
        public void Map<TMediator>(WindowId windowId, WindowType windowType, bool isFullScreen, bool isNeedToUnload) where TMediator: BaseWindowMediator
		{
			_idMap.Map<TMediator>(windowId, windowType, isFullScreen, isNeedToUnload);
		}
	}
}
