/*
 * Window manager contract: Open overloads differ in whether a source window, a push-to-stack flag
 * or a queue-close flag is given; Close, CloseAll and Back act by id or window type; current
 * window and popup, their data, and open counts are readable, and OPEN, HIDE and WINDOW_DISPLAYED
 * events carry a window id.
 */
using System;

namespace Pirates.Managers
{
    public interface IWindowsManager
    {
        event Action<WindowId> OPEN;
        event Action<WindowId> HIDE;
        event Action<WindowId> WINDOW_DISPLAYED;

        void Open(WindowId id, WindowData data, PathWindow from, bool needCurrentClose);
        void Open(WindowId id, WindowData data, PathWindow from);
        void Open(WindowId id, WindowData data, BaseWindowMediator from);
        void Open(bool pushToStack, WindowId id, WindowData data);
        void Open(WindowId id, WindowData data);
        void Open(WindowId id);
        void Open(WindowId id, WindowData data, bool closeCurrentQueue);
        void ReplaceCurrentWindow(WindowId id, WindowData data);
        void Close(WindowId id, bool removeFromQueue = false);
        void CloseAll();
        void CloseAll(WindowType windowType);
        void Back(WindowId id);
        /// <summary>
        /// Unlike Back by id, Back by window type returns a bool.
        /// </summary>
        bool Back(WindowType windowType);

        WindowId CurrentWindow { get; }
        WindowId CurrentPopup { get; }
        WindowData CurrentWindowData { get; }
        WindowData CurrentPopupData { get; }

        WindowData GetWindowData(WindowId windowId);

        int OpenedCount(WindowType windowType);
        int TotalOpened { get; }
        bool IsFullScreenOpened { get; }
    }
}
