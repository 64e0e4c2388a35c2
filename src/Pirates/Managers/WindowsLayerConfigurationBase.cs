/*
 * Serves as the base for layer configurations: Map binds a window type in the injected layer map
 * either to an existing controller or to a canvas layer, and the canvas form also passes the id
 * map; GetLayer looks up canvas layers.
 */
using Context;
using Injection;
using MVC.Unity;
using MVC.UI;

namespace Pirates.Managers
{
    public class WindowsLayerConfigurationBase
    {
        [Inject]
        private WindowIdMap _idMap;
        
        [Inject]
        private WindowLayerMap _layerMap;
        
        [Inject]
        private IUILayers _layers;
        
        public void Map(WindowType windowType, WindowLayerController controller)
        {
            _layerMap.Map(windowType, controller);
        }
        
        public void Map(WindowType windowType, UICanvasLayer layer)
        {
            _layerMap.Map(windowType, layer, _idMap);
        }

        protected UICanvasLayer GetLayer(UILayer layer)
        {
            return _layers.GetLayer(layer);
        }
    }
}
