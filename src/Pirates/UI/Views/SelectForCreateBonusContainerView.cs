/*
 * Holds the bonuses tab, which contains a pooled list of bonus groups, a training speed header and
 * a "no buffs" notice. AddItem reuses a pooled group when one exists, otherwise it instantiates
 * the group prefab, and then parents the group under the vertical layout. Clear first empties each
 * group's own rows and then pools the group itself, so a reused group starts with no rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class SelectForCreateBonusContainerView : MonoBehaviour
    {
        [SerializeField] public VerticalLayoutGroup _container;
        [SerializeField] public GameObject _poolContainer;
        [SerializeField] public GameObject _groupItemPrefab;

        [SerializeField] private GameObject _topTrainingSpeedContainer;
        [SerializeField] private Text _topContainerText;

        [SerializeField] private GameObject _noBuffContainer;
        [SerializeField] private Text _noBuffContainerText;

        [SerializeField] private GameObject _backgroundGameObject;
        [SerializeField] private GameObject _scrollViewGameObject;

        private List<BonusGroupContainerView> _poolList = new List<BonusGroupContainerView>();
        private List<BonusGroupContainerView> _displayList = new List<BonusGroupContainerView>();

        public BonusGroupContainerView AddItem()
        {
            BonusGroupContainerView var = null;

            if (_poolList.Count > 0)
            {
                var = _poolList.First();
                _poolList.Remove(var);
            }

            if (var == null)
            {
                var = Instantiate(_groupItemPrefab).GetComponent<BonusGroupContainerView>();
            }

            _displayList.Add(var);
            var.transform.SetParent(_container.transform, false);
            return var;
        }

        public void SetTrainingSpeedText(string value)
        {
            _topContainerText.text = value;
        }

        public void SetTrainingSpeedContainerVisible(bool value)
        {
            _topTrainingSpeedContainer.SetActive(value);
        }

        public void SetNoBuffText(string value)
        {
            _noBuffContainerText.text = value;
        }

        public void SetNoBuffContainerVisible(bool value)
        {
            _noBuffContainer.SetActive(value);
            // The notice and the background are shown alternately: showing the notice hides the
            // background, and hiding it shows the background.
            _backgroundGameObject.SetActive(!value);
        }

        public void SetScrollContainerActive(bool value)
        {
            _scrollViewGameObject.SetActive(value);
        }

        private void RemoveItem(BonusGroupContainerView item)
        {
            _poolList.Add(item);
            item.transform.SetParent(_poolContainer.transform, false);
        }

        public void Clear()
        {
            foreach (var var in _displayList)
            {
                // Emptying the rows before pooling the group keeps old rows from reappearing when
                // the group is reused.
                var.Clear();
                RemoveItem(var);
            }

            _displayList.Clear();
        }
    }
}
