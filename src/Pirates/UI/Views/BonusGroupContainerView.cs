/*
 * Shows one titled group of bonus rows and recycles those rows through a pool. AddItem takes a
 * pooled row if one exists, otherwise it instantiates the prefab; either way it records the row as
 * displayed and parents it under the layout container. Clear moves every displayed row to the pool
 * container so the next AddItem can reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class BonusGroupContainerView : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private GameObject _bonusItemPrefab;
        [SerializeField] private VerticalLayoutGroup _container;
        [SerializeField] private GameObject _poolContainer;
        private List<TroopsBonusItemView> _poolList = new List<TroopsBonusItemView>();
        private List<TroopsBonusItemView> _displayList = new List<TroopsBonusItemView>();

        #region Public Methods
        public void SetTitle(string value)
        {
            _title.text = value;
        }

        public TroopsBonusItemView AddItem()
        {
            TroopsBonusItemView item = null;

            if (_poolList.Count > 0)
            {
                item = _poolList.First();
                _poolList.Remove(item);
            }

            if (item == null)
            {
                item = Instantiate(_bonusItemPrefab).GetComponent<TroopsBonusItemView>();
            }

            _displayList.Add(item);
            // Passing false for worldPositionStays makes the row take the layout's local space
            // instead of keeping its world transform.
            item.transform.SetParent(_container.transform, false);
            return item;
        }
        #endregion

        private void RemoveItem(TroopsBonusItemView item)
        {
            _poolList.Add(item);
            item.transform.SetParent(_poolContainer.transform,false);
        }

        public void Clear()
        {
            foreach (TroopsBonusItemView var in _displayList)
            {
                RemoveItem(var);
            }

            _displayList.Clear();
        }
    }
}
