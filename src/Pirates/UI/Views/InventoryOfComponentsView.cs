/*
 * Window view listing inventory components in a container, adding them one per frame through a
 * chained coroutine. Toggles pick the tab. Only an index within range whose toggle is on is stored
 * and reported through OnToggleSelect. Clicking an item reports its Id and Level through
 * OnItemClick. Header and column labels come from a WindowIOCEntity, reapplied when one is
 * assigned and at each SetContent. SetContent stops any pending additions, returns all shown items
 * to the pool, then either shows the empty-state text or starts adding the new list.
 */
using Pirates.UI.Entity;
using System.Collections;
using System.Collections.Generic;
using System;
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class InventoryOfComponentsView : BaseWindowView
    {
        [SerializeField]
        private List<Toggle> _toggles;
        [SerializeField]
        private GameObject _inventoryComponentContainer;
        [SerializeField]
        private InventoryOfComponentItemView _inventoryComponentItem;
        [SerializeField]
        private Text _materialLbl;
        [SerializeField]
        private Text _runesLbl;
        [SerializeField]
        private Text _detailLbl;
        [SerializeField]
        private Text _sourceLbl;
        [SerializeField]
        private Text _noItemText;
        [SerializeField]
        private GameObject _warningWrapper;
        private readonly OneListener<int> _onToggleSelect = new OneListener<int>();
        private readonly OneListener<int, int> _onItemClick = new OneListener<int, int>();
        List<InventoryOfComponentItemView> _componentsItemList = new List<InventoryOfComponentItemView>();
        private WindowIOCEntity _windowIOCEntity = null;
        /// <summary>
        /// The tab last reported as selected. Index 0 chooses the NoMaterials empty text; any other
        /// index chooses NoRunes.
        /// </summary>
        private int _selectedIndex = 0;

        public event Action<int> OnToggleSelect
        {
            add { _onToggleSelect.Add(value); }
            remove { _onToggleSelect.Remove(value); }
        }

        public event Action<int,int> OnItemClick
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        /// <summary>
        /// Setter only. Assigning an entity applies its labels immediately.
        /// </summary>
        public WindowIOCEntity WindowIOCEntity
        {
            set
            {
                _windowIOCEntity = value;
                SetEntities();
            }
        }

        public void OnToggleSelected(int id)
        {
            // Ids outside the toggle list are ignored.
            if (id < 0 || id >= _toggles.Count)
                return;

            // Only a toggle that is on is recorded and reported, so a toggle being switched off
            // raises nothing.
            if (_toggles[id].isOn)
            {
                _selectedIndex = id;
                _onToggleSelect.Invoke(id);
            }
        }

        public void SetContent(InventoryOfComponentsItemData[] list)
        {
            SetEntities();
            // Pending lazy additions are stopped before clearing, so items from a previous list
            // are not added after the clear.
            StopAllCoroutines();
            ClearContent();

            if (list.IsNullOrEmpty())
            {
                // The warning wrapper and empty text are handled only when _noItemText is
                // assigned. The text is set only when an entity is present.
                if (_noItemText)
                {
                    if (_warningWrapper)
                    {
                        _warningWrapper.SetActive(true);
                    }

                    if (_windowIOCEntity)
                    {
                        _noItemText.text = _selectedIndex == 0 ? _windowIOCEntity.NoMaterials : _windowIOCEntity.NoRunes;
                    }
                } 
                return;
            }

            if (_warningWrapper)
            {
                _warningWrapper.SetActive(false);
            }

            StartCoroutine(LazyAddItems(list));
        }

        public void UpdateContentItem(InventoryOfComponentsItemData data , Sprite sprite)
        {

            // Every shown item matching both Id and Type gets the new name, count text and icon
            // from the data.
            if (_componentsItemList != null)
                foreach (InventoryOfComponentItemView item in _componentsItemList)
                {
                    if (item.Id == data.Id && item.Type == data.Type)
                    {
                        item.Name = data.Name;
                        item.Count = data.Count.ToString();
                        item.Image = data.Icon;
                    }
                }
        }

        public void SelectTab(int index)
        {
            // Unlike OnToggleSelected, no range check is made here, so index must be a valid
            // position in _toggles.
            _toggles[index].isOn = true;
        }

        public void ClearContent()
        {
            foreach (InventoryOfComponentItemView item in _componentsItemList)
            {
                // The click handler is removed before pooling, so a reused view cannot call back
                // into this window.
                item.OnItemClik -= OnItemClik;
                item.Dispose();
                item.PutInPool();
            }
            _componentsItemList.Clear();
        }

        private IEnumerator LazyAddItems(InventoryOfComponentsItemData[] list, int index = 0)
        {
            // Stops when the list is null, empty or index has run past its end.
            if (list.IsNullOrEmpty() || !list.IsIndexInRange(index))
            {
                yield break;
            }

            // A null entry is skipped, but the index still advances to the next entry.
            if (list[index] != null)
            {
                InventoryOfComponentItemView go = _inventoryComponentItem.GetInstance();

                // If no instance is obtained, the entry is logged and nothing is added for it.
                if (go)
                {
                    _inventoryComponentContainer.AddChild(go.gameObject);
                    go.Data = list[index];
                    go.OnItemClik += OnItemClik;
                    go.Id = list[index].Id;
                    go.Level = list[index].Level;
                    go.Type = list[index].Type;
                    go.Name = list[index].Name;
                    go.Count = list[index].Count.ToString();
                    go.Image = list[index].Icon;
                    go.Background = list[index].Background;
                    go.GlowsColor = list[index].GlowColor;
                    _componentsItemList.Add(go);
                }
                else
                {
                    Common.Utilities.Logger.LogError("[InventoryOfComponentsView][SetContent] invalid list item: " + list[index]);
                }
            }

            // Adds one item per frame. With three entries, item 0 is added, then the code waits
            // for the end of frame, then a new coroutine adds item 1, and so on. Each step is
            // started on this behaviour, so StopAllCoroutines ends the whole chain.
            index++;

            if (index >= list.Length)
            {
                yield break;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            StartCoroutine(LazyAddItems(list, index));
        }

        private void SetEntities()
        {
            // Without an entity, the title and labels are left unchanged.
            if (!_windowIOCEntity)
            {
                return;
            }

            TitleLabel = _windowIOCEntity.Title;

            if (_materialLbl)
            {
                _materialLbl.text = _windowIOCEntity.Materials;
            }

            if (_runesLbl)
            {
                _runesLbl.text = _windowIOCEntity.Runes;
            }

            if (_detailLbl)
            {
                _detailLbl.text = _windowIOCEntity.Details;
            }

            if (_sourceLbl)
            {
                // The source label shows the entity's Cores text.
                _sourceLbl.text = _windowIOCEntity.Cores;
            }
        }

        private void OnItemClik(InventoryOfComponentItemView item)
        {
            // Only the clicked item's Id and Level are passed on.
            _onItemClick.Invoke(item.Id, item.Level);
        }
    }
}
