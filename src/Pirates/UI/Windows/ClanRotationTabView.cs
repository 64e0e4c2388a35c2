/*
 * Shows clan rotation rows in a scroll container and recycles row objects through a hidden pool
 * container, instantiating the prefab only when the pool is empty. SetContent resizes the visible
 * list to the item count and fills each row, and AddItem places one new row at the top. After
 * either one, the empty-list object is shown only when no rows remain. Each row's INFO click is
 * relayed through this view's INFO event with the row's user id.
 */
using Pirates.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Windows
{
    public class ClanRotationTabView : MonoBehaviour
    {
        [SerializeField] private Transform _scrollTransform = null;
        [SerializeField] private Transform _poolTransform = null;
        [SerializeField] private GameObject _prefabObject = null;
        [SerializeField] private Text _emptyText = null;
        [SerializeField] private GameObject _emptyListObject = null;

        public event Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }
        private OneListener<int> _infoListener = new OneListener<int>();
        public void SetContent(ClanRotationTabActionEntity entity)
        {
            // Moves surplus rows to the pool, starting from the last one so that the remaining
            // indices stay valid. For example, 4 rows and 1 item move children 3, 2 and 1.
            for(int i =_scrollTransform.childCount-1; i >= entity.Items.Count; i--)
            {
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }
            for (int i = 0; i < entity.Items.Count; i++)
            {
                // Missing rows come from the pool first and from the prefab otherwise. SetParent
                // appends them, so the new row is child i.
                if(i >= _scrollTransform.childCount)
                {
                    if (_poolTransform.childCount > 0)
                    {
                        _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
                    }
                    else
                    {
                        var tmp = Instantiate(_prefabObject);
                        tmp.transform.SetParent(_scrollTransform, false);
                    }
                }
                // A child without the action view component is left as it was.
                var child = _scrollTransform.GetChild(i).GetComponent<ClanRotationActionView>();
                if (child == null) continue;
                child.SetContent(entity.Items[i]);
                child.INFO += InfoHandler;
            }
            ValidateEmpty();
            if (_emptyText) _emptyText.text = entity.NoActions;
        }

        public void AddItem(ClanRotationActionEntity entity)
        {
            if (_poolTransform.childCount > 0)
            {
                _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
            }
            else
            {
                var tmp = Instantiate(_prefabObject);
                tmp.transform.SetParent(_scrollTransform, false);
            }
            // The row just appended is moved to index 0 so the newest rotation appears first.
            _scrollTransform.GetChild(_scrollTransform.childCount - 1).SetSiblingIndex(0);
            ValidateEmpty();
            var child = _scrollTransform.GetChild(0).GetComponent<ClanRotationActionView>();
            if (child == null) return;
            child.SetContent(entity);
            child.INFO += InfoHandler;
        }

        private void ValidateEmpty()
        {
            if (_emptyListObject) _emptyListObject.SetActive(_scrollTransform.childCount == 0);
        }
        #region Events
        /// <summary>
        /// Forwards the row's user id to whoever subscribed to INFO.
        /// </summary>
        private void InfoHandler(int userId)
        {
            _infoListener.Invoke(userId);
        }
        #endregion
    }
}
