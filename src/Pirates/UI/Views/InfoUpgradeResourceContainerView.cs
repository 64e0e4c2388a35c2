/*
 * Lays out resource cost tiles in two columns, using five fixed tiles, one per resource id,
 * instead of creating new ones. Initialize pairs each id with its tile and a localization key,
 * then initializes the tiles. AddResource fills a tile's amount and affordability and parents it
 * into the left or right column, and ClearData moves tiles back to the pool. The update and icon
 * methods change tiles in place, and ids with no tile are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Views;

namespace Pirates.UI.Views
{
    public class InfoUpgradeResourceContainerView : MonoBehaviour
    {
        [SerializeField]
        private BuildingShopItemResourceView _food;
        [SerializeField]
        private BuildingShopItemResourceView _wood;
        [SerializeField]
        private BuildingShopItemResourceView _iron;
        [SerializeField]
        private BuildingShopItemResourceView _stone;
        [SerializeField]
        private BuildingShopItemResourceView _gold;
        [SerializeField]
        private VerticalLayoutGroup _leftConatiner;
        [SerializeField]
        private VerticalLayoutGroup _rightConatiner;
        [SerializeField]
        private GameObject _pool;

        private LocalizationManager _localizationManager;
        /// <summary>
        /// Maps resource id to its tile. It is filled only in Initialize, so any lookup before then
        /// finds nothing.
        /// </summary>
        private Dictionary<int, BuildingShopItemResourceView> _resourceCollection =
            new Dictionary<int, BuildingShopItemResourceView>();

        /// <summary>
        /// Maps the same ids as _resourceCollection to the localization keys that Localize uses.
        /// </summary>
        private Dictionary<int, string> _resourceNameMap =
            new Dictionary<int, string>();

        public void Initialize(LocalizationManager localizationManager)
        {
            _localizationManager = localizationManager;

            // Both maps are cleared first, so a second Initialize does not throw on a duplicate
            // Add key.
            _resourceCollection.Clear();
            _resourceCollection.Add(2, _food);
            _resourceCollection.Add(6, _gold);
            _resourceCollection.Add(4, _iron);
            _resourceCollection.Add(5, _stone);
            _resourceCollection.Add(3, _wood);

            _resourceNameMap.Clear();
            _resourceNameMap.Add(2, UIText.FOOD);
            _resourceNameMap.Add(6, UIText.GOLD);
            _resourceNameMap.Add(4, UIText.ORE);
            _resourceNameMap.Add(5, UIText.STONE);
            _resourceNameMap.Add(3, UIText.WOOD);

            foreach (var item in _resourceCollection) {
                item.Value.Initialize();
            }
        }

        public void AddResource(int resourceId, int count, bool available, int index)
        {
            BuildingShopItemResourceView resourceView;
            // The null check skips a tile field left unassigned in the inspector.
            if (_resourceCollection.TryGetValue(resourceId, out resourceView) && resourceView != null) {
                resourceView.SetValue(count);
                resourceView.SetValid(available);
                // Even indexes go to the left column and odd ones to the right, so indexes 0, 1, 2
                // place tiles left, right, left. If the chosen column is missing, the tile is only
                // activated where it is.
                VerticalLayoutGroup parent = index % 2 == 0 ? _leftConatiner : _rightConatiner;
                if (parent != null) {
                    resourceView.gameObject.transform.SetParent(parent.transform, false);
                }
                else {
                    resourceView.gameObject.SetActive(true);
                }
            }
        }

        public void AddResource(List<ValidationResult> resources)
        {
            // Sorting by requirement id fixes the column order whatever the list order: ids 6, 2,
            // 3 become 2 left, 3 right, 6 left. An id with no tile is skipped but still uses its
            // position, so ids 2, 9, 3 put both 2 and 3 on the left.
            var sorted = resources.OrderBy(x => x.RequirementItemRecord.id).ToArray();
            for (int i = 0; i < sorted.Length; i++)
            {
                ValidationResult item = sorted[i];
                BuildingShopItemResourceView resourceView;
                if (_resourceCollection.TryGetValue(item.RequirementItemRecord.id, out resourceView) && resourceView != null)
                {
                    resourceView.SetValue(item.RequirementItemRecord.value);
                    resourceView.SetValid(item.IsValid);
                    VerticalLayoutGroup parent = i % 2 == 0 ? _leftConatiner : _rightConatiner;
                    if (parent != null)
                    {
                        resourceView.gameObject.transform.SetParent(parent.transform, false);
                    }
                    else
                    {
                        resourceView.gameObject.SetActive(true);
                    }
                }
            }
        }

        public void UpdateResourceValue(int resourceId, int count, bool available)
        {
            BuildingShopItemResourceView resourceView;
            if (_resourceCollection.TryGetValue(resourceId, out resourceView) && resourceView != null)
            {
                resourceView.SetValue(count);
                resourceView.SetValid(available);
            }
        }

        public void UpdateResourceValidation(int resourceId, bool isValid)
        {
            BuildingShopItemResourceView resourceView;
            if (_resourceCollection.TryGetValue(resourceId, out resourceView)) {
                resourceView.SetValid(isValid);
            }
        }

        public void SetResourceIcon(int resourceId, AsyncSprite resourceIcon)
        {
            var resourceView = _resourceCollection.GetValue(resourceId);
            if (resourceView != null)
            {
                resourceView.SetResourceImage(resourceIcon);
            }
        }

        /// <summary>
        /// Each tile gets its display name from the localization key paired with the same id.
        /// </summary>
        public void Localize()
        {
            foreach (var item in _resourceCollection) {
                var resourceText = _resourceNameMap.GetValue(item.Key);
                item.Value.SetResourceName(_localizationManager.Get(resourceText));
            }
        }

        /// <summary>
        /// Mirrors AddResource: tiles go back under the pool, or are deactivated when no pool is
        /// set. Each tile is taken out of the columns before the next fill.
        /// </summary>
        public void ClearData()
        {
            var values = _resourceCollection.Values;
            foreach (var item in values) {
                if (item != null) {
                    if (_pool != null) {
                        item.transform.SetParent(_pool.transform, false);
                    }
                    else {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
