/*
 * Lays out smithy rows inside a vertical container. It reuses item views already under the
 * container, creates more from a prefab when needed and destroys the leftovers, then keeps a map
 * from row type to view. The mediator updates single rows by type through that map. Each row's
 * three click events are forwarded through this view's own events, so callers subscribe once here
 * instead of once per row.
 */
using Pirates.UI.Entity;
using Pirates.UI.Types;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Pirates.UI.Views
{
	public class SmithyWindowView : BaseWindowView, IDisposable
	{
		[SerializeField]
	    private VerticalLayoutGroup _container;

		[SerializeField]
	    private GameObject _prefab;

        /// <summary>
        /// Rebuilt on each SetData; the per-type update methods below do nothing for a type that is
        /// missing here.
        /// </summary>
        private Dictionary<SmithyWindowType, SmithyWindowItemView> _collection = new Dictionary<SmithyWindowType, SmithyWindowItemView>();

        #region Listeners

        private readonly OneListener<int, SmithyWindowType> _onItemClick = new OneListener<int, SmithyWindowType>();
        public event Action<int, SmithyWindowType> OnItemClick
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        private readonly OneListener<int, SmithyWindowType> _onLinkButtonClick = new OneListener<int, SmithyWindowType>();
        public event Action<int, SmithyWindowType> OnActionLinkButtonClick
        {
            add { _onLinkButtonClick.Add(value); }
            remove { _onLinkButtonClick.Remove(value); }
        }

        private readonly OneListener<int, SmithyWindowType> _onButtonClick = new OneListener<int, SmithyWindowType>();
        public event Action<int, SmithyWindowType> OnButtonClick
        {
            add { _onButtonClick.Add(value); }
            remove { _onButtonClick.Remove(value); }
        }

        #endregion

        #region Methods

        public void SetData(List<SmithyWindowItemEntity> data)
	    {
	        // Existing children are captured once at the start, and the same array decides which
	        // leftovers are destroyed after the loop.
	        var gameObjects = _container.GetComponentsInChildren<SmithyWindowItemView>();
	        var itemViews = new List<SmithyWindowItemView>(gameObjects);

            _collection.Clear();

	        for (var i = 0; i < data.Count; i++)
	        {
                // Create new component if need
	            if (itemViews.Count <= i)
	            {
	                // Reached only when there are fewer existing rows than entries: 2 children and
	                // 4 entries create rows for indices 2 and 3.
	                var go = Instantiate(_prefab);
	                if (go != null)
	                {
	                    var component = go.GetComponent<SmithyWindowItemView>();
	                    if (component != null)
	                    {
	                        // Passing false keeps the prefab's local layout relative to the
	                        // container, and position and scale are then reset for the layout
	                        // group.
	                        component.transform.SetParent(_container.transform, false);
	                        component.transform.localPosition = Vector3.zero;
	                        component.transform.localScale = Vector3.one;

                            itemViews.Add(component);
	                    }
	                    else
	                    {
	                        MVC.Log.Exception(new NullReferenceException());
                            continue;
	                    }
	                }
	            }
	            else
	            {
	                // A reused row drops this view's handlers and is blanked before it gets new
	                // data, so the subscriptions below never leave it subscribed twice.
	                itemViews[i].OnClick -= OnClickItem;
	                itemViews[i].OnClickActionLinkButton -= OnClickActionLinkButton;
	                itemViews[i].OnClickButton -= OnClickButton;

                    itemViews[i].Dispose();
	            }

	            // A repeated type replaces the earlier row in the map, so only the last row of
	            // that type receives later updates.
	            if (_collection.ContainsKey(data[i].Type))
	            {
                    _collection[data[i].Type] = itemViews[i];
	            }
	            else
	            {
                    _collection.Add(data[i].Type, itemViews[i]);
	            }

                itemViews[i].SetData(data[i]);
	            itemViews[i].OnClick += OnClickItem;
                itemViews[i].OnClickActionLinkButton += OnClickActionLinkButton;
                itemViews[i].OnClickButton += OnClickButton;
            }

	        // Clear previous if have
	        for (var i = data.Count; i < gameObjects.Length; i++)
	        {
	            // Children past the entry count are destroyed, so 5 children and 4 entries remove
	            // the fifth; Unity destroys it at the end of the frame.
	            Destroy(gameObjects[i].gameObject);
	        }
        }

	    public void UpdateTimer(SmithyWindowType type, string progressLabel, float progressValue)
	    {
	        SmithyWindowItemView view;
	        // TryGetValue leaves view null for an unknown type, so the update is skipped.
	        _collection.TryGetValue(type, out view);

            if (view != null)
            {
                view.ProgressText = progressLabel;
                view.ProgressValue = progressValue;
            }
	    }

	    public void ButtonText(SmithyWindowType type, string text)
	    {
	        SmithyWindowItemView view;
	        _collection.TryGetValue(type, out view);

	        if (view != null)
	        {
	            view.ButtonText = text;
	        }
	    }

        public void ButtonSprite(SmithyWindowType type, AsyncSprite value)
	    {
	        SmithyWindowItemView view;
	        _collection.TryGetValue(type, out view);

	        if (view != null)
	        {
                view.ButtonSprite = value;
	        }
	    }

	    public void GrayscaleButton(SmithyWindowType type, bool value)
	    {
	        SmithyWindowItemView view;
	        _collection.TryGetValue(type, out view);

	        if (view != null)
	        {
	            view.GrayscaleButton = value;
	        }
	    }

        public void ClearTimer(SmithyWindowType type)
	    {
	        SmithyWindowItemView view;
	        _collection.TryGetValue(type, out view);

            if (view != null)
            {
                // Gives the row the same look that SetData gives a row whose ShowProgress and
                // ShowButton are false.
                view.ShowButton = false;
                view.ShowProgress = false;
                view.ShowProgressContainer = false;
            }
	    }

        public void Dispose()
        {
        }

        /// <summary>
        /// Passes a row click on unchanged to whoever subscribed to OnItemClick.
        /// </summary>
        private void OnClickItem(int id, SmithyWindowType type)
        {
            _onItemClick.Invoke(id, type);
        }

        private void OnClickActionLinkButton(int id, SmithyWindowType type)
        {
            _onLinkButtonClick.Invoke(id, type);
        }

        private void OnClickButton(int id, SmithyWindowType type)
        {
            _onButtonClick.Invoke(id, type);
        }

        #endregion
    }
}
