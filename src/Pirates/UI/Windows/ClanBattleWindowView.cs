/*
 * Shows ClanBattleItemEntity rows under a scroll container and recycles row objects through a
 * separate pool transform instead of destroying them. SetContent resizes the scroll children to
 * match the item count. It takes rows from the pool or from the prefab and returns extra rows to
 * the pool. AddMessage inserts a single row at the top. Each row's CLICK is forwarded to this
 * view's CLICK event.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class ClanBattleWindowView : BaseWindowView
    {
        [SerializeField] private Transform _scrollTransform;
        [SerializeField] private Transform _poolTransform;
        [SerializeField] private GameObject _prefabObject;

        private OneListener<int> _clickListener = new OneListener<int>();

        public event Action<int> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        public void SetContent(ClanBattleEntity entity)
        {
            //return surplus components to the pool
            for (var i = _scrollTransform.childCount - 1; i >= entity.Items.Count; i--)
            {
                // Walks from the last child downward, so moving a child out does not shift the
                // indices still to be visited. For example, with 5 children and 3 items, children
                // 4 and 3 move to the pool. Passing false keeps the local layout values rather
                // than the world position.
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }

            for (var i = 0; i < entity.Items.Count; i++)
            {
                //add new
                if (i >= _scrollTransform.childCount)
                {
                    if (_poolTransform.childCount > 0)
                    {
                        // A pooled row is taken from pool index 0 and appended as the last scroll
                        // child. Since the child count equals i at this point, that row lands at
                        // index i.
                        _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
                    }
                    else
                    {
                        var go = Instantiate(_prefabObject);
                        go.transform.SetParent(_scrollTransform, false);
                    }
                }
                // A row whose object has no ClanBattleItemView stays in place but is not filled.
                var view = _scrollTransform.GetChild(i).GetComponent<ClanBattleItemView>();
                if (view == null)
                {
                    continue;
                }

                view.SetContent(entity.Items[i]);
                view.CLICK += ClickHandler;
            }
        }

        public void AddMessage(ClanBattleItemEntity entity)
        {
            //add component
            if (_poolTransform.childCount > 0)
            {
                _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
            }
            else
            {
                var go = Instantiate(_prefabObject);
                go.transform.SetParent(_scrollTransform, false);
            }

            // The new or pooled row is the last child after SetParent, so it is read at childCount
            // - 1 and then moved to index 0, which puts the newest entry first.
            var view = _scrollTransform.GetChild(_scrollTransform.childCount - 1).GetComponent<ClanBattleItemView>();
            if (view == null)
            {
                return;
            }

            view.SetContent(entity);

            //set index
            view.transform.SetSiblingIndex(0);

            view.CLICK += ClickHandler;
        }

        private void ClickHandler(int battleId)
        {
            _clickListener.Invoke(battleId);
        }
    }
}
