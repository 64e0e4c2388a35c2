/*
 * A pool of progress bar rows. Active rows sit under the vertical layout and are tracked in
 * _viewList. Removed rows are moved under the pool object and kept in _poolList for reuse, so rows
 * are not destroyed after they are created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeProgressBarContainerView : MonoBehaviour
    {
        [SerializeField] private GameObject _progressBarsPool;
        [SerializeField] private GameObject _progressBarPrefab;
        [SerializeField] private VerticalLayoutGroup _container;
        
        /// <summary>
        /// A row is in at most one of these two lists at a time.
        /// </summary>
        private List<InfoUpgradeProgressBarBaseView> _poolList = new List<InfoUpgradeProgressBarBaseView>();
        private List<InfoUpgradeProgressBarBaseView> _viewList = new List<InfoUpgradeProgressBarBaseView>();
        
        /// <summary>
        /// Reuses the first pooled row, or instantiates the prefab when the pool is empty.
        /// SetParent with false keeps the prefab's local layout values, and the scale is reset
        /// because a reused row may have been scaled elsewhere.
        /// </summary>
        public InfoUpgradeProgressBarBaseView AddProgressBar()
        {
            var view = _poolList.FirstOrDefault();
            
            if (view != null)
            {
                _poolList.Remove(view);
            }
            else
            {
                view = Instantiate(_progressBarPrefab).GetComponent<InfoUpgradeProgressBarBaseView>() ;
            }
            
            view.transform.SetParent(_container.transform, false);
            view.transform.localScale = Vector3.one;
            
            _viewList.Add(view);
            
            return view;
        }
        
        /// <summary>
        /// Ignores rows that are not active, so removing the same row twice pools it only once.
        /// </summary>
        public void RemoveProgressBar(InfoUpgradeProgressBarBaseView removeItem)
        {
            if (_viewList.Contains(removeItem))
            {
                removeItem.transform.SetParent(_progressBarsPool.transform, false);
                _poolList.Add(removeItem);
                _viewList.Remove(removeItem);
            }
        }

        /// <summary>
        /// Clears the list after the loop, because removing items inside the foreach would throw.
        /// </summary>
        public void Clear()
        {
            foreach (var view in _viewList)
            {
                view.transform.SetParent(_progressBarsPool.transform, false);
                _poolList.Add(view);
            }
            _viewList.Clear();
        }
    }
}
