/*
 * Unity view for one shop tab. It instantiates item prefabs into a vertical layout container and
 * tracks the views it created. Removed views are moved under a pool object, and the container can
 * be shifted so that a chosen item lines up at the top.
 */
using Pirates.Views;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.BuildingsShop
{
    public class BuildingShopTabBaseView : MonoBehaviour
    {
        [SerializeField] protected VerticalLayoutGroup _container;
        [SerializeField] private GameObject _shopItemPrefab;
        [SerializeField] private GameObject _pool;

        /// <summary>
        /// Only views created by AddShopItemView are added; RemoveView drops them.
        /// </summary>
        private List<BuildingShopItemView> _collection = new List<BuildingShopItemView>();

        protected virtual void Show()
        {
            gameObject.SetActive(true);
        }

        protected virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual BuildingShopItemView AddShopItemView()
        {
            GameObject item = Instantiate(_shopItemPrefab);
            BuildingShopItemView view = item.GetComponent<BuildingShopItemView>();

            // If the prefab has no BuildingShopItemView, the instance is left unparented and
            // untracked, and the method returns null.
            if (view == null)
                return null;

            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            view.transform.SetParent(_container.transform, false);
            view.transform.localScale = Vector3.one;
            _collection.Add(view);

            return view;
        }

        public void RemoveView(BuildingShopItemView item)
        {
            // The item is reparented under the pool object rather than destroyed.
            _pool.AddChild(item.gameObject, true);
            _collection.Remove(item);
        }

        public List<BuildingShopItemView> ItemCollection
        {
            get { return _collection; }
        }

        public void FocusOnItemView(BuildingShopItemView focusItem)
        {
            // The container is moved only while it is active and enabled; otherwise the call does
            // nothing.
            if(_container.isActiveAndEnabled)
            {
                Vector3 originalPos = _container.transform.localPosition;
                RectTransform rect = focusItem.gameObject.GetComponent<RectTransform>();
                // Puts the item's top edge at the container origin. Example: item y = -300 and
                // height 100 give container y = -(-300 - 50) = 350.
                Vector3 fixedVectorPos = new Vector3(originalPos.x, -(focusItem.transform.localPosition.y - rect.rect.height / 2), originalPos.z);
                _container.transform.localPosition = fixedVectorPos;
            }
        }
    }
}
