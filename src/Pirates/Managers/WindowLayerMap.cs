/*
 * Keeps one WindowLayerController per WindowType, either building controllers from the injected
 * mediator context and mediator manager or accepting ready-made ones.
 */
using System.Collections.Generic;
using Injection;
using MVC.Mediator;
using MVC.UI;
using MVC.Unity;

namespace Pirates.Managers
{
    public class WindowLayerMap
    {
        /// <summary>
        /// Filled by injection. Map with a layer passes these into the new controller, so it must
        /// run after injection.
        /// </summary>
        [Inject]    private IMediatorContext _mediatorContext;
        [Inject]    private WindowMediatorManager _windowMediatorManager;

        private readonly Dictionary<WindowType, WindowLayerController> _controllers =
            new Dictionary<WindowType, WindowLayerController>();

        /// <summary>
        /// Returns null when no controller is mapped for windowType.
        /// </summary>
        public WindowLayerController Get(WindowType windowType)
        {
            WindowLayerController result;
            _controllers.TryGetValue(windowType, out result);
            return result;
        }

        public IEnumerable<WindowLayerController> Collection
        {
            get { return _controllers.Values; }
        }

        /// <summary>
        /// Mapping a type again replaces its earlier controller.
        /// </summary>
        public void Map(WindowType windowType, WindowLayerController controller)
        {
            _controllers[windowType] = controller;
        }

        public void Map(WindowType windowType, UICanvasLayer layer, WindowIdMap idMap)
        {
            _controllers[windowType] = new WindowLayerController(layer, _mediatorContext, _windowMediatorManager, idMap, windowType);
        }
    }
}
