/*
 * A pool of text rows, with the same scheme as the progress bar container. Active rows sit under
 * the layout and are tracked in _viewList. Removed rows go under the pool object and into
 * _poolList for reuse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeTextBarContainerView : MonoBehaviour
    {
        [SerializeField] private GameObject _textPool;
        [SerializeField] private GameObject _textBarPrefab;
        [SerializeField] private VerticalLayoutGroup _container;

        private List<InfoUpgradeTextBaseView> _poolList = new List<InfoUpgradeTextBaseView>();
        private List<InfoUpgradeTextBaseView> _viewList = new List<InfoUpgradeTextBaseView>();

        /// <summary>
        /// Takes the first pooled row or instantiates the prefab. It is reparented with local
        /// values kept and its scale reset to one before it is returned.
        /// </summary>
        public InfoUpgradeTextBaseView AddTextBar()
        {
            var view = _poolList.FirstOrDefault();

            if (view != null)
            {
                _poolList.Remove(view);
            }
            else
            {
                view = Instantiate(_textBarPrefab).GetComponent<InfoUpgradeTextBaseView>();
            }

            view.transform.SetParent(_container.transform, false);
            view.transform.localScale = Vector3.one;

            _viewList.Add(view);

            return view;
        }

        /// <summary>
        /// A row that is not active is ignored, which makes repeated removal harmless.
        /// </summary>
        public void RemoveTextBar(InfoUpgradeTextBaseView removeItem)
        {
            if (_viewList.Contains(removeItem))
            {
                removeItem.transform.SetParent(_textPool.transform, false);
                _poolList.Add(removeItem);
                _viewList.Remove(removeItem); 
            }
        }

        /// <summary>
        /// Moves every active row to the pool. The list is emptied only after the loop, since
        /// changing it during the foreach would throw.
        /// </summary>
        public void Clear()
        {
            foreach (var view in _viewList)
            {
                view.transform.SetParent(_textPool.transform, false);
                _poolList.Add(view);
            }
            _viewList.Clear();
        }
    }
}
