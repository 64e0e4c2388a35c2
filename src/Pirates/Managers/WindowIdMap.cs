/*
 * Records, for each window id, the mediator type and display settings used for that window, and
 * looks them up again.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Pirates.Types;

namespace Pirates.Managers
{
    public class WindowIdMap
    {
        private readonly Dictionary<WindowId, WindowTypeInfo> _collection = new Dictionary<WindowId, WindowTypeInfo>();

        public void Map<T>(WindowId windowId, WindowType windowType, bool isFullScreen, bool isNeedToUnload)
            where T : BaseWindowMediator
        {
            // The indexer replaces an earlier entry for the same id instead of throwing.
            _collection[windowId] = new WindowTypeInfo
            {
                Type = typeof(T),
                WindowType = windowType,
                IsFullScreen = isFullScreen,
                IsNeedToUnload = isNeedToUnload
            };
        }

        public Type Get(WindowId id)
        {
            return GetInfo(id).Type;
        }

        public WindowType GetWindowType(WindowId id)
        {
            return GetInfo(id).WindowType;
        }

        public WindowTypeInfo GetInfo(WindowId id)
        {
            WindowTypeInfo value;
            if (!_collection.TryGetValue(id, out value))
            {
                // A missing id is handed to the logger rather than thrown here. If LogException
                // returns, value stays null, and Get and GetWindowType then throw when they read
                // from it.
                Logger.LogException(new NullReferenceException());
            }

            return value;
        }

        /// <summary>
        /// Plain mutable holder that Map fills.
        /// </summary>
        public class WindowTypeInfo
        {
            public Type Type;
            public WindowType WindowType;
            public bool IsFullScreen;
            public bool IsNeedToUnload;
        }
    }
}
