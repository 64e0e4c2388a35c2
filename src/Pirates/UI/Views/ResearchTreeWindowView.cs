/*
 * Window view that forwards the tree calls to its TreeComponent: loading data with a scroll
 * offset, showing, updating and removing a card's research progress, levelling up cards, and
 * disposing. Every call is a no-op, or returns null or 0, when the component is unassigned. Clicks
 * on tree items are passed on through this view's own ITEM_CLICK only while the window is enabled.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Components;
using UnityEngine;

namespace Pirates.UI.Views
{
    public class ResearchTreeWindowView : BaseWindowView, IDisposable
    {
        [SerializeField] 
        private TreeComponent _treeComponent;


        #region events

        private readonly OneListener<int> _onItemClick = new OneListener<int>();
        public event Action<int> ITEM_CLICK
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        #endregion

        #region engine

        protected override void OnEnable()
        {
            base.OnEnable();

            if (_treeComponent != null)
            {
                // Subscribed on enable and removed on disable, so the handler is attached once per
                // enabled period and clicks are not relayed while the window is inactive.
                _treeComponent.ITEM_CLICK += OnItemClick;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (_treeComponent != null)
                _treeComponent.ITEM_CLICK -= OnItemClick;
        }

        #endregion
        
        #region properties

        internal ResearchTreeItemView GetItemById(int objectId)
        {
            return _treeComponent == null ? null : _treeComponent.GetItemById(objectId);
        }

        /// <summary>
        /// y is the vertical scroll position handed to the tree; the mediator passes the value it
        /// saved for the category.
        /// </summary>
        public void SetData(Dictionary<int, LevelData> data, float y)
        {
            if (_treeComponent != null)
            {
                _treeComponent.SetData(data, y);
            }
        }

        public void AddProgress(int id)
        {
            if (_treeComponent != null)
                _treeComponent.AddProgress(id);
        }

        public void SetResearchProgress(int id, float min, float max, float value, string text)
        {
            if (_treeComponent != null)
                _treeComponent.SetResearchProgress(id, min, max, value, text);
        }

        public void RemoveProgress(int id)
        {
            if (_treeComponent != null)
                _treeComponent.RemoveProgress(id);
        }

        public void LevelUpCard(int id)
        {
            if (_treeComponent != null)
                _treeComponent.LevelUpCard(id);
        }

        public void Dispose()
        {
            if (_treeComponent != null)
                _treeComponent.Dispose();
        }

        public float LastYPosition
        {
            // Returns 0 without a tree component, and that 0 would then be saved as the category's
            // position.
            get { return _treeComponent != null ? _treeComponent.LastYPosition : 0; }
        }

        #endregion

        private void OnItemClick(int id)
        {
            _onItemClick.Invoke(id);
        }
    }
}
