/*
 * Serves as the base for window configurations: Map records a window id's mediator type, window
 * type, full-screen and unload flags in the injected id map, then binds mediator and view to a
 * prefab path in the mediator manager.
 */
using MVC.Configurations;
using MVC.UI;
using Context;
using Injection;
using Pirates.UI.Components;

namespace Pirates.Managers
{
    public abstract class WindowMediatorConfigurationBase : IConfigurable
	{
		[Inject]
		private WindowMediatorManager _mediatorManager;

        [Inject]
        private WindowIdMap _idMap;

        public abstract void Config(Context.IContext context);

        public void Map<TMediator, TView>(WindowId windowId,  WindowType windowType, string prefabPath, bool isFullScreen, bool isNeedToUnload = true) where TMediator : BaseWindowMediator, IWindowMediator<TView> where TView : class
		{
            _idMap.Map<TMediator>(windowId, windowType, isFullScreen, isNeedToUnload);
			_mediatorManager.Map<TMediator, TView>(prefabPath);
		}
	}
}
