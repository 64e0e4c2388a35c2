/*
 * Keeps a registry that maps UI link keys to Unity components, so one part of the UI can publish a
 * component and others can look it up or be notified when it appears. Link replaces any earlier
 * entry for the key and then raises LINK_ADDED; Unlink only drops the entry and raises nothing.
 */
using System;
using System.Collections.Generic;
using Managers;
using UnityEngine;

namespace Pirates.Managers
{
    public sealed class UILinkStorageManager : Manager
    {
        public UILinkStorageManager() : base()
        { 
            _linksMap = new Dictionary<UILinkKey, Component>();
        }

        private readonly Dictionary<UILinkKey, Component> _linksMap;
        private readonly OneListener<UILinkKey, Component> _linkAddedListener = new OneListener<UILinkKey, Component>();
        public event Action<UILinkKey, Component> LINK_ADDED
        {
            add { _linkAddedListener.Add(value); }
            remove { _linkAddedListener.Remove(value); }
        }

        /// <summary>
        /// Removing first lets a key be relinked, since Dictionary.Add throws on a key that is
        /// already present.
        /// </summary>
        public void Link(UILinkKey key, Component component)
        {
            if (_linksMap.ContainsKey(key))
            {
                _linksMap.Remove(key);
            }
            _linksMap.Add(key, component);

            _linkAddedListener.SafeInvoke(key, component);
        }

        public void Unlink(UILinkKey key)
        {
            _linksMap.Remove(key);
        }

        /// <summary>
        /// The null test goes through Unity's overloaded inequality, so a key whose component has
        /// been destroyed reports false here even though the entry is still stored.
        /// </summary>
        public bool HasKey(UILinkKey key)
        {
            return _linksMap.ContainsKey(key) && null != _linksMap[key];
        }

        public Component GetComponent(UILinkKey key)
        {
            return _linksMap.ContainsKey(key) ? _linksMap[key] : default(Component);
        }

        /// <summary>
        /// A null entry casts to null; a component of another type throws InvalidCastException.
        /// </summary>
        public T GetComponent<T>(UILinkKey key) where T : Component
        {
            return (T)GetComponent(key);
        }
    }
}
