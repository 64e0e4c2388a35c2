/*
 * Runs the window stack of one UI layer: it shows window mediators, remembers back-navigation
 * paths, queues windows requested while another is on screen, and hides or unloads mediators as
 * navigation moves on. Open, ReplaceCurrentWindow and OpenFromQueue make a mediator current and
 * record its id in the opened list. Close, Back and CloseAll hide it and let CheakQueue pick the
 * next window from the queue. The queue holds stacks of PathWindow: the front stack is the back
 * chain of the visible window, and later stacks are windows waiting their turn. Hiding of the
 * previous window is deferred to the new mediator's WINDOW_DISPLAYED callback through
 * _needClosePopup and _isNeedToHideAllMediators, so these flags link the calls that set them to
 * HideWindowByID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using MVC;
using MVC.Mediator;
using MVC.UI;
using MVC.Unity;

namespace Pirates.Managers
{
    public class WindowLayerController
    {
        private readonly WindowIdMap _idMap;
        private readonly WindowType _windowType;
        private readonly IMediatorContext _mediatorManager;
        private readonly WindowMediatorManager _windowMediatorManager;
        private readonly UICanvasLayer _currentLayer;
        /// <summary>
        /// The front stack is the back chain of the visible window, with its top being where Back
        /// returns to. Each later stack is a window queued by Open while another was current, and
        /// it is shown once the earlier stacks are used up.
        /// </summary>
        private readonly Queue<Stack<PathWindow>> _queue;
        /// <summary>
        /// Ids in the order they were shown, with no id repeated back to back. HideMediator removes
        /// only the last entry (or the first when closing the current window), and
        /// HideAllMediatorsInQueue clears the list while unloading.
        /// </summary>
        private readonly List<WindowId> _openedMediatorsList;
      
        /// <summary>
        /// Set when CheakQueue empties and removes the front chain. It tells Close and
        /// HideWindowByID to unload the other opened mediators, and HideAllMediatorsInQueue resets
        /// it.
        /// </summary>
        private bool _isNeedToHideAllMediators;
        /// <summary>
        /// Set by Open when needCurrentClose replaces a visible window, letting HideMediator drop
        /// the first opened entry as well as the last.
        /// </summary>
        private bool _isNeedToCloseCurrent;
        private BaseWindowMediator _currentWindow;
        /// <summary>
        /// Id of the window to hide once the newly shown mediator reports WINDOW_DISPLAYED;
        /// UNDEFINED when nothing is pending.
        /// </summary>
        private WindowId _needClosePopup;
        private readonly OneListener<WindowId> _open = new OneListener<WindowId>();
        private readonly OneListener<WindowId> _onWindowDisplayed = new OneListener<WindowId>();
        private readonly OneListener<WindowId> _hide = new OneListener<WindowId>();

        public WindowLayerController(UICanvasLayer layer, IMediatorContext mediatorContext
            , WindowMediatorManager windowMediatorManager, WindowIdMap idMap, WindowType windowType)
        {
            _queue = new Queue<Stack<PathWindow>>();
            _openedMediatorsList = new List<WindowId>();
            _mediatorManager = mediatorContext;
            _windowMediatorManager = windowMediatorManager;
            _idMap = idMap;            
            _windowType = windowType;
            _currentLayer = layer;
            _queue.Clear();           
            _isNeedToHideAllMediators = false;
        }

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

        public WindowId CurrentWindowId { get { return null != _currentWindow ? _currentWindow.Id : WindowId.UNDEFINED; } }

        public BaseWindowMediator CurrentWindow { get { return _currentWindow; } }

        /// <summary>
        /// Looks up the mediator type for the current id and returns its Data, or null when the id
        /// map gives no type. With no current window the lookup uses UNDEFINED.
        /// </summary>
        public WindowData CurrentWindowData
        {
            get
            {
                var type = _idMap.Get(CurrentWindowId);
                if (type != null)
                {
                    var mediator = GetMediator(type);
                    return mediator.Data;
                }

                return null;
            }
        }

        /// <summary>
        /// Shows the window at once when the layer is empty, when it is opened from another window
        /// (from), or when needCurrentClose is set. Otherwise it goes into a new stack at the back
        /// of the queue and is shown later by CheakQueue. Both the target and from must belong to
        /// this controller's WindowType.
        /// </summary>
        public void Open(WindowId id, Type mediatorType, WindowData data, PathWindow from, bool needCurrentClose= false)
        {
            Assert.IsTrue(_windowType == _idMap.GetWindowType(id), "can't open window from another layer");
            if (from != null)
            {
                Assert.IsTrue(_windowType == _idMap.GetWindowType(from.Id), "can't back to window from another layer");
            }

            // Reset on every call so that only a needCurrentClose open lets HideMediator remove
            // the first opened entry.
            _isNeedToCloseCurrent = false;
            //если окошка не было или из окошка попали в новое окошко
            if (null == _currentWindow || (null != _currentWindow && (from != null || needCurrentClose)))
            {
                var mediator = GetMediator(mediatorType);
                mediator.WINDOW_DISPLAYED += OnWindowDisplayed;
                if (mediator != null)
                {
                    //Показываем с путём
                    mediator.WithPath = from != null;                    
                    
                    //Если мы окошко открываем из окошка, то в стэк проверяем надо ли закрывать текущее окошко, перед откртиием следующего
                    if (from != null)
                    {
                        // The window we came from is pushed onto the front chain so Back can
                        // return to it, and it is hidden only after the new window is displayed.
                        // Reopening the same id skips the deferred hide.
                        if (_currentWindow != null && _currentWindow.Id != id)
                        {
                            _needClosePopup = from.Id;
                            mediator.WINDOW_DISPLAYED += HideWindowByID;
                        }
                        if (!_queue.Any()) _queue.Enqueue(new Stack<PathWindow>());
                        _queue.First().Push(from);
                    }
                    //Если мы закрыли окно и пришли обратно мы всплывает окошко без пути, но при этом текущее окно оставляем
                    else if (needCurrentClose && _currentWindow != null)
                    {
                        _isNeedToCloseCurrent = needCurrentClose;
                        if (mediator.Id != _currentWindow.Id)
                        {
                            _needClosePopup = _currentWindow.Id;
                            mediator.WINDOW_DISPLAYED += HideWindowByID;
                        }
                        // The replaced window goes onto the back chain only if it was itself shown
                        // with a path and a chain already exists.
                        if (_queue.Any() && _currentWindow.WithPath)
                            _queue.First().Push(new PathWindow(_currentWindow.Id, _currentWindow.Data));
                    }

                    _currentWindow = mediator;
                    // Initialization runs before Show so the mediator has its id, layer and data
                    // when shown; OPEN fires last.
                    mediator.Initialization(id, _currentLayer, data);
                    ShowMediator(mediator);
                    mediator.Show();
                    _open.Invoke(id);
                }
            }
            // If we open window from window
            else if (null != from)
            {
                if (!_queue.Any()) _queue.Enqueue(new Stack<PathWindow>());
                _queue.First().Push(from);
            }
            else
            {
                // Example: with A visible, Open(B) without from leaves A on screen and queues a
                // stack holding only B, so Count goes from 1 to 2.
                var newStack = new Stack<PathWindow>();
                newStack.Push(new PathWindow {Id = id, data = data});
                _queue.Enqueue(newStack);
            }
        }

        /// <summary>
        /// Swaps the visible window for another without touching the queue, so Back still returns
        /// along the existing chain. The new mediator is marked WithPath, and the old one is hidden
        /// after the new one is displayed. Does nothing when no window is current.
        /// </summary>
        public void ReplaceCurrentWindow(WindowId id, Type mediatorType, WindowData data)
        {            
            if (null != _currentWindow)
            {
                var mediator = GetMediator(mediatorType);
                if (mediator != null)
                {
                    mediator.WithPath = true;

                    if (_currentWindow.Id != id)
                    {
                        _needClosePopup = _currentWindow.Id;
                        mediator.WINDOW_DISPLAYED += HideWindowByID;
                    }

                    _currentWindow = mediator;
                    mediator.Initialization(id, _currentLayer, data);                                        
                    mediator.Show();
                    ShowMediator(mediator);
                    _open.Invoke(id);
                }
            }
        }

        /// <summary>
        /// Hides the mediator for id and drops the whole front chain when removeFromQueue is set
        /// and the window was shown with a path. It then asks CheakQueue for the next window. HIDE
        /// fires after that, so listeners already see the next window as current.
        /// </summary>
        public void Close(WindowId id, bool removeFromQueue)
        {
            var type = _idMap.Get(id);
            var mediator = GetMediator(type);
            HideMediator(mediator);
            if (removeFromQueue && _queue.Any() && mediator.WithPath)
            {
                _queue.Dequeue();
                HideAllMediatorsInQueue();
            }
            // Cleared before CheakQueue so the window it opens does not schedule a deferred hide
            // of the one just closed.
            _currentWindow = null;
            if (!CheakQueue() && _isNeedToHideAllMediators)
            {
                HideAllMediatorsInQueue();
            }
            _hide.Invoke(id);
        }

        /// <summary>
        /// Drops every chain and queued window, then hides the current window and unloads all
        /// opened mediators. With no current window, only the queue is cleared.
        /// </summary>
        public void CloseAll()
        {
            _queue.Clear();
            if (_currentWindow != null)
            {
                var id = _currentWindow.Id;
                HideMediator(_currentWindow);
                _currentWindow = null;

                _hide.Invoke(id);
                HideAllMediatorsInQueue();
            }
        }

        /// <summary>
        /// Opens the window on top of the front chain. When CheakQueue opens nothing, the current
        /// window is closed with its chain dropped, and Close calls CheakQueue again, which may
        /// show a waiting queued window.
        /// </summary>
        public void Back()
        {
            if (!CheakQueue())
                Close(CurrentWindowId, true);
        }

        /// <summary>
        /// Counts the visible window plus one per stack in the queue, so a back chain of several
        /// windows counts as one.
        /// </summary>
        public int Count
        {
            get { return null != _currentWindow ? _queue.Count + 1 : _queue.Count; }
        }

        /// <summary>
        /// Returns the Data of the mediator registered for windowId whether or not it is visible;
        /// null when the id map has no type for it.
        /// </summary>
        public WindowData GetWindowData(WindowId windowId)
        {
            var type = _idMap.Get(windowId);
            if (null != type)
            {
                var mediator = GetMediator(type);
                return mediator.Data;
            }

            return null;
        }

        //Если в очереди есть окна возвращает true и открывает окно последнее из цепочки.
        //Если цепочка пуста возвращает false
        //Если цепочка хранения окон пуста, а в очереди остались окна также возвращает false
        private bool CheakQueue()
        {
            // Example: with front chain [A, B] and B on top, the first call pops B and shows it
            // with a path since A remains. The next call pops A, empties the chain, removes it
            // from the queue, shows A without a path and flags the other opened mediators for
            // unloading.
            if (_queue.Any())
            {
                PathWindow newW = null;
                var chain = _queue.First();
                
                // An empty chain is discarded along with the opened mediators, and returning false
                // lets the caller close instead.
                if (chain.Count == 0)
                {
                    _queue.Dequeue();
                    HideAllMediatorsInQueue();
                    return false;
                }
                newW = chain.Pop();
                var lastWindowInChain = chain.Count <= 0;
                var needToRemoveChain = chain.Count <= 0;
                if (needToRemoveChain)
                {
                    _queue.Dequeue();
                    _isNeedToHideAllMediators = true;
                }
                // A null entry ends navigation: opened mediators are unloaded and nothing is
                // shown.
                if (null == newW)
                {
                    HideAllMediatorsInQueue();
                    return false;
                }
                _isNeedToHideAllMediators = needToRemoveChain;
                OpenFromQueue(newW.Id, _idMap.Get(newW.Id), newW.data, lastWindowInChain);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the popped window current. WithPath stays true while its chain still has entries,
        /// so closing it later with removeFromQueue drops that chain.
        /// </summary>
        private void OpenFromQueue(WindowId id, Type mediatorType, WindowData data, bool lastWindowInChain)
        {
            var mediator = GetMediator(mediatorType);
            mediator.WINDOW_DISPLAYED += OnWindowDisplayed;
            if (null != mediator)
            {
                if (null != _currentWindow && _currentWindow.Id != id)
                {
                    _needClosePopup = _currentWindow.Id;
                    mediator.WINDOW_DISPLAYED += HideWindowByID;
                }
                _currentWindow = mediator;
                mediator.WithPath = !lastWindowInChain;
                mediator.Initialization(id, _currentLayer, data);
                mediator.Show();
                ShowMediator(mediator);
                _open.Invoke(id);
            }
        }
        
        //Обязательное закрытие popup после появления попап на который в него переходим, 
        //Если этого не делать, то окна сначала появляются, затем происходит их исчезновение, 
        //которое в анимации окошкам будут хаотичными
        private void HideWindowByID(WindowId id)
        {
            // Runs from the newly displayed mediator's WINDOW_DISPLAYED, where id is that mediator
            // and _needClosePopup is the one to hide. The handler unsubscribes itself so it fires
            // once per open.
            if (_needClosePopup != WindowId.UNDEFINED)
            {
                var windowNeedToHide = GetMediator(_idMap.Get(_needClosePopup));
                var mediator =GetMediator(_idMap.Get(id));
                if (windowNeedToHide != null)
                {
                    mediator.WINDOW_DISPLAYED -= HideWindowByID;
                    HideMediator(windowNeedToHide);
                    _hide.Invoke(_needClosePopup);                    
                }
                _needClosePopup = WindowId.UNDEFINED;
            }

            // When a chain has just ended, every other opened mediator is unloaded and only the
            // most recently opened id is kept.
            if (_isNeedToHideAllMediators)
            {
                HideAllMediatorsInQueue(_openedMediatorsList.LastOrDefault());                               
            }
            Log.Info(Channel.Window, "HIDEWINDOWBYID : " + id);
        }

        /// <summary>
        /// Appends the id unless it is already the last entry: with [A, B], showing B leaves the
        /// list as is while showing A gives [A, B, A].
        /// </summary>
        private void ShowMediator(BaseWindowMediator mediator)
        {
            if (_openedMediatorsList.Count > 0 && _openedMediatorsList.LastOrDefault() == mediator.Id)
            {
                return;
            }
            _openedMediatorsList.Add(mediator.Id);
        }

        // Клоузит медиатор, удаляя его из стека открытых медиаторов
        private void HideMediator(BaseWindowMediator mediator)
        {

            // The index is taken before hiding. It is -1 when the id is not listed, which removes
            // nothing because the Count != 0 check stops -1 from matching an empty list.
            var windowIndex = _openedMediatorsList.IndexOf(mediator.Id);
            if (null != mediator.View)
            {
                mediator.Hide();
            }

            // Only the last entry is removed, or the first when Open replaced the current window
            // with needCurrentClose. A window hidden from the middle of the list stays listed.
            var isRemoveFromStack = _isNeedToCloseCurrent && windowIndex == 0;
            isRemoveFromStack = isRemoveFromStack || windowIndex == _openedMediatorsList.Count - 1 && _openedMediatorsList.Count != 0;
            if (isRemoveFromStack)
            {
                _openedMediatorsList.RemoveAt(windowIndex);
            }

            // Only a mediator actually taken off the list and marked IsNeedToUnload is passed to
            // ReMap.
            if (isRemoveFromStack && _idMap.GetInfo(mediator.Id).IsNeedToUnload)
            {
                Log.Info("Unload window " + mediator.Id);
                _windowMediatorManager.ReMap(mediator.GetType());
            }
        }

        /// <summary>
        /// Passes each distinct listed id marked IsNeedToUnload to ReMap, except exceptedWindowId,
        /// then clears the list, keeping only the excepted id, and resets the hide-all flag. The
        /// mediators are not hidden here.
        /// </summary>
        private void HideAllMediatorsInQueue(WindowId exceptedWindowId = WindowId.UNDEFINED)
        {
            var usedTypes = new HashSet<WindowId>();
            if (exceptedWindowId != WindowId.UNDEFINED)
            {
                usedTypes.Add(exceptedWindowId);
            }

            foreach (var windowId in _openedMediatorsList)
            {
               var info = _idMap.GetInfo(windowId);

                // Если уже закрыли, то ничего не делаем
                if (!usedTypes.Add(windowId) || !info.IsNeedToUnload)
                    continue;

                Log.Info("Unload all windows: " + windowId);
                _windowMediatorManager.ReMap(info.Type);
            }

            _openedMediatorsList.Clear();

            if (exceptedWindowId != WindowId.UNDEFINED)
                _openedMediatorsList.Add(exceptedWindowId);

            _isNeedToHideAllMediators = false;
        }

        /// <summary>
        /// Relays a mediator's WINDOW_DISPLAYED to this layer's listeners, then stays unsubscribed
        /// until the next open hooks it again.
        /// </summary>
        private void OnWindowDisplayed(WindowId id)
        {
            var type = _idMap.Get(id);
            var mediator = GetMediator(type);
            mediator.WINDOW_DISPLAYED -= OnWindowDisplayed;

            _onWindowDisplayed.Invoke(id);
        }

        /// <summary>
        /// Fetches the mediator instance from the mediator context by type. The cast throws if the
        /// context returns something that is not a BaseWindowMediator.
        /// </summary>
        private BaseWindowMediator GetMediator(Type mediatorType)
        {
            return (BaseWindowMediator) _mediatorManager.Get(mediatorType);
        }
    }
}
