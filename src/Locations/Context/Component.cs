/*
 * Base type for context components: it holds ADD and REMOVE listener lists and a parent Entity,
 * and forwards every component lookup to that parent. With no parent, the single lookups return
 * the default value, the array lookups return null, and the list lookups leave the passed list
 * untouched.
 */
using System;
using System.Collections.Generic;

namespace Locations.Context
{
    public class Component : IDisposable
    {
        private readonly OneListener _addListener = new OneListener();
        public event Action ADD
        {
            add
            {
                _addListener.Add(value);
            }
            remove
            {
                _addListener.Remove(value);
            }
        }
        
        private readonly OneListener _removeListener = new OneListener();
        public event Action REMOVE
        {
            add
            {
                _removeListener.Add(value);
            }
            remove
            {
                _removeListener.Remove(value);
            }
        }

        private Entity _parent;
        /// <summary>
        /// Returns the parent's component, or the default value when there is no parent.
        /// </summary>
        public virtual T GetComponent<T>() where T : Component
        {
            if (_parent != null)
            {
                return _parent.GetComponent<T>();
            }
            return default(T);
        }

        /// <summary>
        /// Returns the parent's components, or null when there is no parent.
        /// </summary>
        public virtual T[] GetComponents<T>() where T : Component
        {
            if (_parent != null)
            {
                return _parent.GetComponents<T>();
            }
            return null;
        }

        /// <summary>
        /// Results are collected into the passed list through the parent; the return value is null
        /// in both branches, so callers read the list they supplied.
        /// </summary>
        public virtual List<T> GetComponents<T>(List<T> result) where T : Component
        {
            if (_parent != null)
            {
                _parent.GetComponents<T>(result);
            }
            return null;
        }

        /// <summary>
        /// Searches the parent's children; without a parent it returns the default value.
        /// </summary>
        public virtual T GetComponentInChildren<T>() where T : Component
        {
            if (_parent != null)
            {
                return _parent.GetComponentInChildren<T>();
            }
            return default(T);
        }

        public virtual T[] GetComponentsInChildren<T>() where T : Component
        {
            if (_parent != null)
            {
                return _parent.GetComponentsInChildren<T>();
            }
            return null;
        }

        /// <summary>
        /// As with the other list overload, the return value is null and the found components end
        /// up in result.
        /// </summary>
        public virtual List<T> GetComponentsInChildren<T>(List<T> result) where T : Component
        {
            if (_parent != null)
            {
                _parent.GetComponentsInChildren<T>(result);
            }
            return null;
        }

        /// <summary>
        /// Entity and Parent both return the same parent reference.
        /// </summary>
        public Entity Entity
        {
            get
            {
                return _parent;
            }
        }

        public Entity Parent
        {
            get
            {
                return _parent;
            }
        }

        private bool _disposed;
        public bool Disposed
        {
            get
            {
                return _disposed;
            }
        }

        public void Dispose()
        {
            
        }
    }
}
