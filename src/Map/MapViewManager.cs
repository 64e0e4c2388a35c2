/*
 * Keeps the map's views under one root with a child container for each kind and recycles them.
 * Dispose(Component) parks a view under a hidden pool container and stacks it by type.
 * Instantiate<T> reuses the newest stacked view of that type, or else loads the prefab named after
 * T. Dispose() destroys everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;

namespace Map
{
    /// <summary>
    /// Holds the map's views under one root, in a container for each kind (cells, marches, lines,
    /// favourites), and pools them by type: Dispose parks a view under the inactive pool container
    /// and the next Instantiate of that type hands it out again.
    /// </summary>
    public class MapViewManager : IPoolContainer, IDisposable
    {
        /// <summary>
        /// Views are keyed by their runtime type, so Instantiate&lt;T&gt; reuses only views whose
        /// type is exactly T.
        /// </summary>
        private readonly Dictionary<Type, Stack<Component>> _free = new Dictionary<Type, Stack<Component>>();
        private readonly GameObject _root;
        private readonly GameObject _cells;
        private readonly GameObject _marches;
        private readonly GameObject _lines;
        private readonly GameObject _favourites;
        private readonly GameObject _pool;

        public MapViewManager()
        {
            _root = new GameObject("MapView");
            _cells = AddContainer("Cells");
            _marches = AddContainer("Marches");
            _lines = AddContainer("Lines");
            _favourites = AddContainer("Favourites");
            _pool = AddContainer("Pool");
            // The inactive pool hides every view parked under it.
            _pool.SetActive(false);
        }

        public T Instantiate<T>() where T : Component
        {
            Stack<Component> free;
            if (_free.TryGetValue(typeof(T), out free))
            {
                while (free.Count != 0)
                {
                    var view = (T) free.Pop();
                    // A view destroyed while stacked tests false and is dropped, and the loop
                    // moves on or falls through to a new instance.
                    if (view)
                    {
                        // The reused view is still under the inactive pool, so it stays hidden
                        // until the caller moves it out.
                        view.gameObject.SetActive(true);
                        return view;
                    }
                }
            }
            // The prefab must sit in a Resources folder under the type's name; a new instance
            // starts under the root, not in a container.
            T item = Object.Instantiate(Resources.Load<T>(typeof(T).Name));
            item.name = typeof(T).Name;
            AddTo(_root, item.gameObject);
            return item;
        }

        public void Dispose(Component view)
        {
            // A null or destroyed view is ignored.
            if (!view)
            {
                return;
            }
            Stack<Component> free;
            if (!_free.TryGetValue(view.GetType(), out free))
            {
                _free[view.GetType()] = free = new Stack<Component>();
            }
            ToPool(view.gameObject);
            free.Push(view);
        }

        public void ToPool(GameObject gameObject)
        {
            AddTo(_pool, gameObject);
        }

        public void AddToPool(GameObject gameObject)
        {
            ToPool(gameObject);
        }

        public void AddToRoot(GameObject gameObject)
        {
            AddTo(_root, gameObject);
        }

        public void AddToCell(GameObject gameObject)
        {
            AddTo(_cells, gameObject);
        }

        public void AddToCell(Component view)
        {
            AddTo(_cells, view.gameObject);
        }

        public void AddToMarch(GameObject gameObject)
        {
            AddTo(_marches, gameObject);
        }

        public void AddToLines(GameObject gameObject)
        {
            AddTo(_lines, gameObject);
        }

        public void AddToFavourite(Component view)
        {
            AddTo(_favourites, view.gameObject);
        }

        public void Dispose()
        {
            _free.Clear();
            if (_root)
            {
                // Destroying the root also destroys the containers and every view under them,
                // pooled ones included.
                Object.Destroy(_root);
            }
        }

        private GameObject AddContainer(string name)
        {
            var container = new GameObject(name);
            AddTo(_root, container);
            return container;
        }

        private static void AddTo(GameObject parent, GameObject child)
        {
            if (child != null)
            {
                // false keeps the child's local position, rotation and scale instead of its world
                // ones.
                child.transform.SetParent(parent.transform, false);
            }
        }
    }
}
