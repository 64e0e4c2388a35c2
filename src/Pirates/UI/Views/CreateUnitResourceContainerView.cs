/*
 * Shows the resource cost of a unit, with one InfoUpgradeResourceItemView per resource type, each
 * looked up by an integer resource id. Initialize builds the id-to-view map. ClearData hides every
 * view, and then AddResource reveals and fills only the resources a price actually uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
    public class CreateUnitResourceContainerView : MonoBehaviour
    {
        [SerializeField]
        private InfoUpgradeResourceItemView _food;
        [SerializeField]
        private InfoUpgradeResourceItemView _wood;
        [SerializeField]
        private InfoUpgradeResourceItemView _iron;
        [SerializeField]
        private InfoUpgradeResourceItemView _stone;
        [SerializeField]
        private InfoUpgradeResourceItemView _gold;

        private Dictionary<int, InfoUpgradeResourceItemView> _resourceCollection = new Dictionary<int, InfoUpgradeResourceItemView>();

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a second call raises an ArgumentException;
        /// call it once. The ids 2 to 6 are the keys that AddResource expects.
        /// </summary>
        public void Initialize()
        {
            _resourceCollection.Add(2, _food);
            _resourceCollection.Add(6, _gold);
            _resourceCollection.Add(4, _iron);
            _resourceCollection.Add(5, _stone);
            _resourceCollection.Add(3, _wood);

            foreach(InfoUpgradeResourceItemView resourceItemView in _resourceCollection.Values)
            {
                resourceItemView.Initialize();
            }
        }

        /// <summary>
        /// An id with no view, or one whose view is null, is skipped silently. Otherwise the count
        /// is formatted by PriceFormat, the availability styling is applied, and the view is shown.
        /// </summary>
        public void AddResource(int resourceId, int count, bool available)
        {
            InfoUpgradeResourceItemView resourceItemView;
            if(_resourceCollection.TryGetValue(resourceId, out resourceItemView) && resourceItemView != null)
            {
                resourceItemView.SetResourceValue(PriceFormat.Format(count));
                resourceItemView.Available(available);
                resourceItemView.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Only hides the views. Their text and availability state stay until the next AddResource
        /// overwrites them.
        /// </summary>
        public void ClearData()
        {
            foreach(InfoUpgradeResourceItemView resourceItemView in _resourceCollection.Values)
            {
                if (resourceItemView != null)
                {
                    resourceItemView.gameObject.SetActive(false);
                }
            }
        }
    }
}
