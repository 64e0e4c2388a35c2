/*
 * Holds the list of per-unit progress bars shown under a vertical layout group. AddView reuses a
 * bar parked under the pool object when one exists, and instantiates the prefab when none does. It
 * then moves the bar into the layout and records it in Collection, which callers read and can
 * modify directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CreateUnitsProgressBarContainerView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _unitProgressBarPrefab;

        [SerializeField]
        private GameObject _pool;

        [SerializeField]
        private VerticalLayoutGroup _container;

        private List<CreateUnitsProgressBarView> _collection = new List<CreateUnitsProgressBarView>();

        /// <summary>
        /// Only empties the list; views already added stay in the hierarchy.
        /// </summary>
        public void Initialize()
        {
            _collection.Clear();
        }

        public List<CreateUnitsProgressBarView> Collection 
        {
            get { return _collection; }
        }
        
        public CreateUnitsProgressBarView AddView()
        {
            CreateUnitsProgressBarView progressBar = null;

            // Passing true includes inactive children, so a hidden bar in the pool is found.
            // Because the bar is reparented below, the next call finds a different pooled bar.
            progressBar = _pool.GetComponentInChildren<CreateUnitsProgressBarView>(true);
            if (progressBar == null)
            {
                progressBar = Instantiate(_unitProgressBarPrefab).GetComponent<CreateUnitsProgressBarView>();
            }

            // Returns null when the prefab has no CreateUnitsProgressBarView, so callers must
            // check the result.
            if (progressBar == null)
                return null;

            // The false argument keeps the local transform instead of the world position, so the
            // layout group places the bar. Scale is reset in case the pool or prefab used another
            // scale.
            progressBar.transform.SetParent(_container.transform, false);
            progressBar.transform.localScale = Vector3.one; 

            _collection.Add(progressBar);

            return progressBar;
        }
    }
}
