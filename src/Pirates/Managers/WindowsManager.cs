/*
 * Opens, closes and queries windows by resolving each window id through the id map to a window
 * type and a mediator type, then using the window type to pick the layer controller that does the
 * work. The constructor builds a private child context and installs processors, the two maps, the
 * layer configuration and several configurators into it. Initialize runs that context and then
 * forwards OPEN, HIDE and WINDOW_DISPLAYED from the popup and window layers to this manager's own
 * events. Members that need a layer controller rely on the layer map being filled.
 */
using System;
using Context;
using Managers;
using MVC.UI;
using MVC.Configurations;
using MVC.Initializations;
using Pirates.UI.Components;
using System.Linq;

namespace Pirates.Managers
{
    public class WindowsManager : Manager, IWindowsManager
    {
        /// <summary>
        /// Subscribers to the events below are held here; Initialize connects each Invoke to the
        /// matching event on both layers, so one handler receives both popup and window
        /// notifications.
        /// </summary>
        private readonly OneListener<WindowId> _open = new OneListener<WindowId>();
        private readonly OneListener<WindowId> _onWindowDisplayed = new OneListener<WindowId>();
        private readonly OneListener<WindowId> _hide = new OneListener<WindowId>();

        private readonly WindowLayerMap _layerMap;
        private readonly WindowIdMap _idMap;
        private readonly WindowsContext _context;

        public event Action<WindowId> OPEN
        {
            add { _open.Add(value); }
            remove { _open.Remove(value); }
        }

        public event Action<WindowId> WINDOW_DISPLAYED
        {
            add { _onWindowDisplayed.Add(value); }
            remove { _onWindowDisplayed.Remove(value); }
        }

        public event Action<WindowId> HIDE
        {
            add { _hide.Add(value); }
            remove { _hide.Remove(value); }
        }

        public WindowsManager(IContext context)
        {
            // The two maps are stored in fields as well as installed, so this manager can query
            // them directly.
            _context = new WindowsContext(context);
            _context.Install(new ConfigurationProcessor());
            _context.Install(new InitializeProcessor(false));
            _context.Install(new WindowsContextExtensions());
            _context.Install(_layerMap = new WindowLayerMap());
            _context.Install(_idMap = new WindowIdMap());
			_context.Install(new WindowsLayerConfiguration());
            _context.Install(new TreeConfigurator());
            _context.Install(new ColorLevelItemConfigurator());
            _context.Install(new CellLevelConfigurator());
            _context.Install(new CombineObjectsConfigurator());
        }

        protected override void Initialize()
        {
            base.Initialize();
            _context.Initialize();

            // Only the POPUP and WINDOW layers are bridged; a layer registered under another type
            // does not raise this manager's events.
            WindowLayerController popupLayer = _layerMap.Get(WindowType.POPUP);
            WindowLayerController windowLayer = _layerMap.Get(WindowType.WINDOW);

            popupLayer.WINDOW_DISPLAYED += _onWindowDisplayed.Invoke;
            popupLayer.OPEN += _open.Invoke;
            popupLayer.HIDE += _hide.Invoke;

            windowLayer.WINDOW_DISPLAYED += _onWindowDisplayed.Invoke;
            windowLayer.OPEN += _open.Invoke;
            windowLayer.HIDE += _hide.Invoke;
        }

        public WindowId CurrentWindow
        {
            get { return _layerMap.Get(WindowType.WINDOW).CurrentWindowId; }
        }

        public WindowId CurrentPopup
        {
            get { return _layerMap.Get(WindowType.POPUP).CurrentWindowId; }
        }

        public WindowData CurrentWindowData
        {
            get
            {
                // Looks up the layer for the current WINDOW-layer id and returns null when no
                // controller is found.
                WindowLayerController windowLayer = GetLayerControllerById(CurrentWindow);
                if (windowLayer != null)
                {
                    return windowLayer.CurrentWindowData;
                }
                return null;
            }
        }

        public WindowData CurrentPopupData
        {
            get
            {
                WindowLayerController popupLayer = GetLayerControllerById(CurrentPopup);
                if (popupLayer != null)
                {
                    return popupLayer.CurrentWindowData;
                }
                return null;
            }
        }

        public WindowData GetWindowData(WindowId windowId)
        {
            WindowLayerController layer = GetLayerControllerById(windowId);
            if (layer != null)
            {
                return layer.GetWindowData(windowId);
            }
            return null;
        }

        /// <summary>
        /// Each Open overload resolves the layer and mediator type in the same way and differs only
        /// in the source path and close flag it passes; an id whose type has no layer opens
        /// nothing.
        /// </summary>
        public void Open(WindowId id, WindowData data, PathWindow from, bool needCurrentClose)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                Type mediatorType = GetMediatorTypeById(id);
                layer.Open(id, mediatorType, data, from, needCurrentClose);
            }
        }

        public void Open(WindowId id, WindowData data, PathWindow from)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                Type mediatorType = GetMediatorTypeById(id);
                layer.Open(id, mediatorType, data, from, false);
            }
        }
        
        public void Open(WindowId id, WindowData data, BaseWindowMediator from)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                Type mediatorType = GetMediatorTypeById(id);
                // A non-null mediator is turned into a source path from its id and data; a null
                // mediator gives no path.
                layer.Open(id, mediatorType, data, from != null ? new PathWindow(from.Id, from.Data) : null, false);
            }
        }
		
        public void Open(bool pushToStack, WindowId id, WindowData data )
        {
            PathWindow from = null;
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                // The source path is captured only when a stack push is requested and the layer
                // already shows a window; otherwise it stays null.
                if (pushToStack && layer.CurrentWindow != null)
                {
                    from = new PathWindow(layer.CurrentWindow.Id, layer.CurrentWindow.Data);
                }
                Type mediatorType = GetMediatorTypeById(id);
                layer.Open(id, mediatorType, data, from, false);
            }
        }

        public void Open(WindowId id, WindowData data)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                Type mediatorType = GetMediatorTypeById(id);
                layer.Open(id, mediatorType, data, null, false);
            }
        }

        public void Open(WindowId id)
        {
            Open(id, (WindowData)null);
        }

        public void Open(WindowId id, WindowData data, bool closeCurrentQueue)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if ( layer != null )
            {
                Type mediatorType = GetMediatorTypeById(id);
                // closeCurrentQueue fills the same argument slot as needCurrentClose in the first
                // overload.
                layer.Open(id, mediatorType, data, null, closeCurrentQueue);
            }
        }

        public void ReplaceCurrentWindow(WindowId id, WindowData data)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            if (layer != null)
            {
                Type mediatorType = GetMediatorTypeById(id);
                layer.ReplaceCurrentWindow(id, mediatorType, data);
            }
        }

        public void Close(WindowId id, bool removeFromQueue = false)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            layer.Close(id, removeFromQueue);
        }

        public void Back(WindowId id)
        {
            WindowLayerController layer = GetLayerControllerById(id);
            layer.Back();
        }

        /// <summary>
        /// Returns whether anything was open; Back is called only when the layer holds at least one
        /// window.
        /// </summary>
        public bool Back(WindowType windowType)
        {
            WindowLayerController layer = _layerMap.Get(windowType);
            if( layer.Count != 0 )
            {
                layer.Back();
                return true;
            }
            return false;
        }

        public void CloseAll(WindowType type)
        {
            WindowLayerController layer = _layerMap.Get(type);
            if (layer != null)
            {
                layer.CloseAll();
            }
        }

        /// <summary>
        /// Closes windows on every mapped layer, in the layer map's order.
        /// </summary>
        public void CloseAll()
        {
            WindowLayerController layer;

            foreach (var lr in _layerMap.Collection)
            {
                layer = lr;
                if (layer != null)
                {
                    layer.CloseAll();
                }
            }
        }
        
        public int OpenedCount(WindowType windowType)
        {
            return _layerMap.Get(windowType).Count;
        }
        
        public int TotalOpened
        {
            // Sums the open counts of all layers; for example, one window and two popups give 3.
            get { return _layerMap.Collection.Sum(s => s.Count); }
        }

        public bool IsFullScreenOpened
        {
            get
            {
                foreach (var layerController in _layerMap.Collection)
                {
                    // True as soon as any layer's current window is registered in the id map as
                    // full screen.
                    if (layerController.CurrentWindow != null && _idMap.GetInfo(layerController.CurrentWindowId).IsFullScreen)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public BaseWindowMediator CurrentWindowMediator
        {
            // UNDEFINED means no current window, so null is returned instead of looking up a
            // layer.
            get { return CurrentWindow == WindowId.UNDEFINED ? null : GetLayerControllerById(CurrentWindow).CurrentWindow; }
        }

        private WindowLayerController GetLayerControllerById(WindowId id)
        {
            // The lookup has two steps: id to window type through the id map, then window type to
            // controller through the layer map.
            WindowType type = _idMap.GetWindowType(id);
            WindowLayerController layer = _layerMap.Get(type);
            return layer;
        }

        private Type GetMediatorTypeById(WindowId id)
        {
            Type type = _idMap.Get(id);
            return type;
        }
    }
}
