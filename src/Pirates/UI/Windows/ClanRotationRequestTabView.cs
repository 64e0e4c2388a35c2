/*
 * Shows a scrolling list of request rows and reuses row objects by moving them between a visible
 * scroll container and a hidden pool container. New rows are made from the prefab only when the
 * pool is empty. SetContent rebuilds the whole list, AddItem puts one row at the top, and
 * RemoveItem sends one row back to the pool; each of them then refreshes the empty-list indicator.
 * Each row's INFO, ACCEPT, REJECT and REVOKE events reach this view's own events through its
 * handlers, carrying the row's user id.
 */
using Pirates.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Windows
{
    public class ClanRotationRequestTabView : MonoBehaviour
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
        public event Action<int> ACCEPT
        {
            add { _acceptListener.Add(value); }
            remove { _acceptListener.Remove(value); }
        }
        public event Action<int> REJECT
        {
            add { _rejectListener.Add(value); }
            remove { _rejectListener.Remove(value); }
        }
        public event Action<int> REVOKE
        {
            add { _revokeListener.Add(value); }
            remove { _revokeListener.Remove(value); }
        }
        /// <summary>
        /// These listeners back the public events, and the row handlers invoke them.
        /// </summary>
        private OneListener<int> _infoListener = new OneListener<int>();
        private OneListener<int> _acceptListener = new OneListener<int>();
        private OneListener<int> _rejectListener = new OneListener<int>();
        private OneListener<int> _revokeListener = new OneListener<int>();

        public void SetContent(ClanRotationRequestEntity entity)
        {
            // Walks backwards from the last child down to index Items.Count and moves the surplus
            // rows to the pool. Going backwards keeps the lower indices valid while children are
            // reparented. For example, 5 rows and 3 items move child 4 and then child 3.
            for(int i =_scrollTransform.childCount-1; i >= entity.Items.Count; i--)
            {
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }
            for (int i = 0; i < entity.Items.Count; i++)
            {
                // A row that SetParent attaches lands at the end of the children, so it becomes
                // index i. A pooled row is reused first, and only then is a new one instantiated.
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
                var child = _scrollTransform.GetChild(i).GetComponent<ClanRotationRequestItemView>();
                // A child without the item view component keeps its old content and gets no
                // subscriptions.
                if (child == null) continue;
                child.SetContent(entity.Items[i]);
                child.INFO += Infohandler;
                child.ACCEPT += AcceptHandler;
                child.REJECT += RejectHandler;
                child.REVOKE += RevokeHandler;
            }
            // ValidateEmpty counts the scroll's children, so it must run after all the reparenting
            // above.
            ValidateEmpty();
            // The empty text is set even when there are items; only the empty-list object's
            // visibility depends on the count.
            if (_emptyText) _emptyText.text = entity.NoRequest;
        }

        public void AddItem(ClanRotationRequestItemEntity entity)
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
            // The row just reparented is the last child, and moving it to sibling index 0 puts the
            // new request at the top, where GetChild(0) then finds it.
            _scrollTransform.GetChild(_scrollTransform.childCount - 1).SetSiblingIndex(0);
            var child = _scrollTransform.GetChild(0).GetComponent<ClanRotationRequestItemView>();
            if (child == null) return;
            child.SetContent(entity);
            child.INFO += Infohandler;
            child.ACCEPT += AcceptHandler;
            child.REJECT += RejectHandler;
            child.REVOKE += RevokeHandler;
            ValidateEmpty();
        }
        /// <summary>
        /// The first row whose UserId matches goes back to the pool and the loop stops; if no row
        /// matches, nothing changes.
        /// </summary>
        public void RemoveItem(int userId)
        {
            for (int i = 0; i < _scrollTransform.childCount; i++)
            {
                var child = _scrollTransform.GetChild(i).GetComponent<ClanRotationRequestItemView>();
                if (child == null) continue;
                if(child.UserId == userId)
                {
                    child.transform.SetParent(_poolTransform, false);
                    ValidateEmpty();
                    break;
                }
            }
        }
        /// <summary>
        /// Shows the empty-list object only when the scroll has no children at all, whether or not
        /// they carry the item component.
        /// </summary>
        private void ValidateEmpty()
        {
            if (_emptyListObject) _emptyListObject.SetActive(_scrollTransform.childCount == 0);
        }
        #region Events
        /// <summary>
        /// The handlers relay the row's user id unchanged to the subscribers of the matching view
        /// event.
        /// </summary>
        private void Infohandler(int userId)
        {
            _infoListener.Invoke(userId);
        }
        private void AcceptHandler(int userId)
        {
            _acceptListener.Invoke(userId);
        }
        private void RejectHandler(int userId)
        {
            _rejectListener.Invoke(userId);
        }
        private void RevokeHandler(int userId)
        {
            _revokeListener.Invoke(userId);
        }
        #endregion
    }
}
