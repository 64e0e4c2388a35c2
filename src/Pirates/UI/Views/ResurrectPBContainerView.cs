/*
 * Builds a list of unit rows. AddView instantiates the row prefab, gives the row the layout
 * container and the pool object, and records it in Collection. AddView does not parent the new
 * row; the row's own Show or Hide moves it. Initialize only forgets the recorded rows and destroys
 * none of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
    public class ResurrectPBContainerView : MonoBehaviour
    {
        [SerializeField]
        GameObject _unitProgressBarPrefab;
        [SerializeField]
        GameObject _pool;
        [SerializeField]
        VerticalLayoutGroup _container;

        List<ResurrectPBView> _collection = new List<ResurrectPBView>();

        public void Initialize()
        {
            _collection.Clear();
        }

        public List<ResurrectPBView> Collection { get { return _collection; } }

        public ResurrectPBView AddView()
        {
            ResurrectPBView newView = null;

            newView = Instantiate(_unitProgressBarPrefab).GetComponent<ResurrectPBView>();
            newView.SetContainer(_container);
            newView.SetPoolContainer(_pool);

            if (newView == null)
            {
                return null;
            }

            _collection.Add(newView);

            return newView;
        }
    }
}
