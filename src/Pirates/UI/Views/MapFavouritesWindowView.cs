/*
 * Shows the favourites list with its colour filter toggles and passes entry actions upward.
 * SetPlaceholders reuses existing entry views, releases surplus ones to a pool factory and creates
 * missing ones. Each new entry is subscribed with handlers that re-raise its EDIT, DELETE, MOVE
 * and MOVE_TO. The colour toggles and the All toggle keep each other in step through two guard
 * flags, and each user change ends in one INDEX event with the selected indexes. Awake must run
 * before SetPlaceholders, because it creates the pool holder and the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class MapFavouritesWindowView : BaseWindowView
    {
        [SerializeField]
        private GameObject _warning;

        [SerializeField]
        private Text _warningText;

        [SerializeField]
        private Text _allText;

        [SerializeField]
        private ToggleIndex _allToggle;

        [SerializeField]
        private ToggleIndex[] _toggles;

        [SerializeField]
        private GameObject _content;

        [SerializeField]
        private GameObject _placeholderPrefab;

        /// <summary>
        /// Created in Awake over the inactive pool object.
        /// </summary>
        private PrefabPoolFactory _prefabPoolFactory;

        private GameObject _pool;

        /// <summary>
        /// Guard flags set while this code changes toggles itself, so any CHANGED events those
        /// changes raise are not treated as user input.
        /// </summary>
        private bool _ignoreState;
        private bool _ignoreAll;

        private readonly OneListener<int[]> _indexListener = new OneListener<int[]>();

        private readonly OneListener<Point> _editListener = new OneListener<Point>();

        private readonly OneListener<Point> _deleteListener = new OneListener<Point>();

        private readonly OneListener<Point> _moveListener = new OneListener<Point>();

        private readonly OneListener<Point> _moveToListener = new OneListener<Point>();

        /// <summary>
        /// Entry views in display order; after SetPlaceholders, view i shows entities[i].
        /// </summary>
        private readonly List<MapFavouritePlaceholderView> _views = new List<MapFavouritePlaceholderView>(16);

        public event Action<int[]> INDEX
        {
            add { _indexListener.Add(value); }

            remove { _indexListener.Remove(value); }
        }

        public event Action<Point> EDIT
        {
            add { _editListener.Add(value); }

            remove { _editListener.Remove(value); }
        }

        public event Action<Point> DELETE
        {
            add { _deleteListener.Add(value); }

            remove { _deleteListener.Remove(value); }
        }

        public event Action<Point> MOVE
        {
            add { _moveListener.Add(value); }

            remove { _moveListener.Remove(value); }
        }

        public event Action<Point> MOVE_TO
        {
            add { _moveToListener.Add(value); }

            remove { _moveToListener.Remove(value); }
        }


        public bool IsWarning
        {
            get { return _warning.activeSelf; }
            set { _warning.SetActive(value); }
        }

        public string WarinigTitle
        {
            get { return _warningText.text; }
            set { _warningText.text = value; }
        }

        public string AllTitle
        {
            get { return _allText.text; }
            set { _allText.text = value; }
        }

        /// <summary>
        /// Works in three steps: refresh the views that both sides have, drop surplus views from
        /// the end, then create views for the remaining entities. With 3 views and 5 entities,
        /// views 0 to 2 are refreshed and two new views show entities[3] and entities[4]. With 5
        /// views and 2 entities, views 0 and 1 are refreshed and the last three are released.
        /// </summary>
        public void SetPlaceholders(MapFavouritePlaceholderEntity[] entities)
        {
            IsWarning = entities.Length == 0;

            var count = Math.Min(entities.Length, _views.Count);
            int i;
            for (i = 0; i < count; i++)
            {
                var view = _views[i];
                var entity = entities[i];
                view.SetContent(entity);
            }

            // i stays fixed here while the list shrinks from its end, so the loop stops when the
            // count falls to i.
            while (i < _views.Count)
            {
                var view = _views[_views.Count-1];
                view.RemoveListeners();
                _views.RemoveAt(_views.Count - 1);
                _prefabPoolFactory.Release(view.gameObject);
            }

            // After the previous steps the list length equals i, so this is the number of entities
            // still without a view, and i indexes the next one.
            var length = entities.Length - _views.Count;

            for (int j = 0; j < length; j++)
            {
                var view = _prefabPoolFactory.Instantiate<MapFavouritePlaceholderView>(_placeholderPrefab);
                view.SetContent(entities[i]);
                view.transform.SetParent(_content.transform, false);
                _views.Add(view);
                view.MOVE += OnMoveHandler;
                view.EDIT += OnEditHandler;
                view.DELETE += OnDeleteHandler;
                view.MOVE_TO += OnMoveToHandler;
                i++;
            }
        }

        /// <summary>
        /// Finds the entry by coordinates. When none matches, nothing is released, but the warning
        /// is still updated from the current count.
        /// </summary>
        public void Remove(Point coords)
        {
            var index = _views.FindIndex(s => s.Coords == coords);

            if (index != -1)
            {
                var view = _views[index];
                view.RemoveListeners();
                _views.RemoveAt(index);
                _prefabPoolFactory.Release(view.gameObject);
            }
            IsWarning = _views.Count == 0;
        }
         
        protected override void OnEnable()
        {
            base.OnEnable();
            _allToggle.CHANGED += AllToggleOnChanged;
            foreach (var toggle in _toggles)
            {
                toggle.CHANGED += ToggleIndexOnChanged;
            }
        }

        /// <summary>
        /// A colour toggle change recomputes the All toggle while _ignoreAll is set. Without the
        /// flag, turning off one of five selected toggles would clear All, and AllToggleOnChanged
        /// would then clear every colour toggle.
        /// </summary>
        private void ToggleIndexOnChanged(ToggleIndex toggleIndex)
        {
            if (!_ignoreState)
            {
                _ignoreAll = true;
                _allToggle.Selected = _toggles.All(t => t.Selected);
                _ignoreAll = false;
                InvokeIndex();
            }
        }

        /// <summary>
        /// Copies the All state to every colour toggle while _ignoreState is set, so the colour
        /// handler does not raise INDEX once per toggle; a single INDEX follows at the end.
        /// </summary>
        private void AllToggleOnChanged(ToggleIndex toggleIndex)
        {
            if (!_ignoreAll)
            {
                _ignoreState = true;
                foreach (var toggle in _toggles)
                {
                    toggle.Selected = toggleIndex.Selected;
                }
                _ignoreState = false;
                InvokeIndex();
            }
        }

        /// <summary>
        /// Indexes are collected in toggle array order and the array is empty when nothing is
        /// selected.
        /// </summary>
        private void InvokeIndex()
        {
            List<int> indexes = new List<int>();
            
            foreach (var toggle in _toggles)
            {
                if (toggle.Selected)
                {
                    indexes.Add(toggle.index);
                }
            }
            _indexListener.Invoke(indexes.ToArray());
        }
 
        protected override void OnDisable()
        {
            base.OnDisable();
            _allToggle.CHANGED -= AllToggleOnChanged;
            foreach (var toggle in _toggles)
            {
                toggle.CHANGED -= ToggleIndexOnChanged;
            }
        }

        /// <summary>
        /// Passing an empty array releases every entry view and shows the warning before the
        /// listeners are cleared.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            SetPlaceholders(new MapFavouritePlaceholderEntity[0]);
            _moveListener.RemoveAll();
            _editListener.RemoveAll();
            _deleteListener.RemoveAll();
            _moveToListener.RemoveAll();
        }

        private void OnMoveToHandler(Point coords)
        {
            _moveToListener.Invoke(coords);
        }

        private void OnDeleteHandler(Point coords)
        {
            _deleteListener.Invoke(coords);
        }

        private void OnEditHandler(Point coords)
        {
            _editListener.Invoke(coords);
        }

        private void OnMoveHandler(Point coords)
        {
            _moveListener.Invoke(coords);
        }

        /// <summary>
        /// The pool holder is an inactive child of this window and is created before the factory
        /// that uses it.
        /// </summary>
        private void Awake()
        {
            _pool = new GameObject("Pool");
            _pool.SetActive(false);
            _pool.SetParent(gameObject);
            _prefabPoolFactory = new PrefabPoolFactory(_pool);
        }
           
    }
}
