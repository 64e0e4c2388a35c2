/*
 * Scroll list of clan requests that reuses its row objects: rows that are not needed are moved
 * under a pool transform and taken back before any new copy of the prefab is made. Each row's
 * INFO, REVOKE, ACCEPT and REJECT events are forwarded to this view's own events, so a listener
 * subscribes once here instead of once per row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class RequestClanView: MonoBehaviour
    {
        public event Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }
        public event Action<int> REVOKE
        {
            add { _revokeListener.Add(value); }
            remove { _revokeListener.Remove(value); }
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

        #region inspector

        [SerializeField]
        Text _warningText;
        [SerializeField]
        GameObject _warningObject;

        [SerializeField]
        Transform _scrollTransform;
        [SerializeField]
        Transform _poolTransform;

        [SerializeField]
        GameObject _prefabObject;

        #endregion inspector
        #region mecanics

        public void SetContent(RequestTabEntity entity)
        {
            if(_warningText)
            {
                _warningText.text = entity.Warning;
            }

            if(_warningObject)
            {
                // The warning shows only when the list is empty.
                _warningObject.SetActive(entity.List.Count == 0);
            }

            var childCount = _scrollTransform.childCount;
            // Extra rows are moved to the pool starting from the last index so that lower indexes
            // stay valid, e.g. with five rows and three entries, rows 4 and then 3 are moved.
            for(int i = (childCount - 1); i >= entity.List.Count; i--)
            {
                // SetParent with false keeps the row's local position and scale instead of its
                // world placement.
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }

            for(int i = 0; i < entity.List.Count; i++)
            {
                // Missing rows are appended at the end, taken from the pool first and otherwise
                // made from the prefab, so a child exists at index i.
                if(i >= _scrollTransform.childCount)
                {
                    if(_poolTransform.childCount > 0)
                    {
                        _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
                    }
                    else
                    {
                        var newObject = Instantiate(_prefabObject);
                        newObject.transform.SetParent(_scrollTransform, false);
                    }
                }
                var item = _scrollTransform.GetChild(i).GetComponent<RequestClanItemView>();
                // A child without a RequestClanItemView is left unchanged and its entry is not
                // shown.
                if(item == null)
                {
                    continue;
                }
                item.SetContent(entity.List[i]);
                // A row replaces its previous handler on subscribe, so a reused row does not
                // forward the same click twice.
                item.INFO += _infoListener.Invoke;
                item.ACCEPT += _acceptListener.Invoke;
                item.REJECT += _rejectListener.Invoke;
                item.REVOKE += _revokeListener.Invoke;
            }
        }

        public void AddItem(RequestItemEntity entity)
        {
            if(_poolTransform.childCount > 0)
            {
                _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
            }
            else
            {
                var newObject = Instantiate(_prefabObject);
                newObject.transform.SetParent(_scrollTransform, false);
            }

            // The new row is the last child, whether it came from the pool or from the prefab.
            var item = _scrollTransform.GetChild(_scrollTransform.childCount-1).GetComponent<RequestClanItemView>();
            if(item == null)
            {
                return;
            }
            item.SetContent(entity);
            item.INFO += _infoListener.Invoke;
            item.ACCEPT += _acceptListener.Invoke;
            item.REJECT += _rejectListener.Invoke;
            item.REVOKE += _revokeListener.Invoke;
        }

        #endregion mecanics

        #region static

        OneListener<int> _infoListener = new OneListener<int>();
        OneListener<int> _revokeListener = new OneListener<int>();
        OneListener<int> _acceptListener = new OneListener<int>();
        OneListener<int> _rejectListener = new OneListener<int>();

        #endregion static
    }
}
