/*
 * Window view for combining components, with a row of tab toggles, a fixed set of slot views plus
 * one main slot, a grid filled with pooled item views, a combine button and an error area. Callers
 * push data through the setters and learn about user actions through four events that forward
 * button presses, tab selection, and item or slot clicks carrying an id and a level. Grid items
 * are added one per frame by a coroutine chain and tracked in a list, so they can be unsubscribed
 * and returned to the pool on clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class CombiningComponentsView : LocalizedWindowView
    {
        [SerializeField]
        private List<Toggle> _toggles;

        [SerializeField]
        private List<Text> _tabTexts;

        [SerializeField]
        private List<CombiningComponentsSlotView> _slots;

        [SerializeField]
        private CombiningComponentsSlotView _mainSlot;

        [SerializeField]
        private GridLayoutGroup _container;

        [SerializeField]
        private CombiningComponentsItemView _prefab;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _buttonText;

        [SerializeField]
        private ShaderSwitcher _buttonShader;

        [SerializeField]
        private GameObject _errorContainer;

        [SerializeField]
        private Text _errorText;
        
        [SerializeField]
        private int _defaultTab;

        private readonly OneListener _onButtonCombine = new OneListener();

        private readonly OneListener<int> _onToggleSelect = new OneListener<int>();

        private readonly OneListener<int, int> _onItemClick = new OneListener<int, int>();

        private readonly OneListener<int, int> _onSlotClick = new OneListener<int, int>();

        /// <summary>
        /// Live grid items in the order they were added; ClearContent empties it after returning
        /// each item to the pool.
        /// </summary>
        private List<CombiningComponentsItemView> _componentsItemList = new List<CombiningComponentsItemView>();

        public event Action OnButtonCombine
        {
            add { this._onButtonCombine.Add(value); }
            remove { this._onButtonCombine.Remove(value); }
        }

        public event Action<int> OnToggleSelect
        {
            add { this._onToggleSelect.Add(value); }
            remove { this._onToggleSelect.Remove(value); }
        }

        public event Action<int, int> OnItemClick
        {
            add { this._onItemClick.Add(value); }
            remove { this._onItemClick.Remove(value); }
        }

        public event Action<int, int> OnSlotClick
        {
            add { this._onSlotClick.Add(value); }
            remove { this._onSlotClick.Remove(value); }
        }

        /// <summary>
        /// Listeners are added on each enable and removed in OnDisable, so they do not pile up
        /// across show and hide cycles.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            this._button.onClick.AddListener(OnButtonCombineClick);
            
            foreach (var toggle in this._toggles)
            {
                toggle.onValueChanged.AddListener(this.OnToggleSelected);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            this._button.onClick.RemoveListener(OnButtonCombineClick);

            foreach (var toggle in this._toggles)
            {
                // RemoveAllListeners drops every listener on the toggles, including any added
                // outside this view, not only OnToggleSelected.
                toggle.onValueChanged.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Index of the first toggle that is on, or -1 when none is. Setting an index outside the
        /// list is ignored; setting a valid one only switches that toggle on, which then reports
        /// through OnToggleSelect while the view is enabled.
        /// </summary>
        public int SelectedTab
        {
            get
            {
                var toggle = this._toggles.FirstOrDefault(temp => temp.isOn);
                if (toggle == null)
                {
                    return -1;
                }

                return this._toggles.IndexOf(toggle);
            }
            set
            {
                var toggle = this._toggles.ElementAtOrDefault(value);
                if (toggle != null)
                {
                    toggle.isOn = true;
                }
            }
        }

        public int DefaultTab
        {
            get
            {
                return this._defaultTab;
            }
        }

        public string ButtonText
        {
            get
            {
                if (this._buttonText != null)
                {
                    return this._buttonText.text;
                }

                return string.Empty;
            }
            set
            {
                if (this._buttonText != null)
                {
                    this._buttonText.text = value;
                }
            }
        }

        /// <summary>
        /// The enabled state is expressed through the shader switcher, inverted: true means
        /// IsDisable is false. Without a switcher the getter reports false and the setter does
        /// nothing.
        /// </summary>
        public bool ButtonEnable
        {
            get
            {
                if (this._buttonShader != null)
                {
                    return !this._buttonShader.IsDisable;
                }

                return false;
            }
            set
            {
                if (this._buttonShader != null)
                {
                    this._buttonShader.IsDisable = !value;
                }
            }
        }

        public bool ShowError
        {
            get
            {
                if (this._errorContainer != null)
                {
                    return this._errorContainer.activeSelf;
                }

                return false;
            }
            set
            {
                if (this._errorContainer != null)
                {
                    this._errorContainer.SetActive(value);
                }
            }
        }

        public string ErrorText
        {
            get
            {
                if (this._errorText != null)
                {
                    return this._errorText.text;
                }

                return string.Empty;
            }
            set
            {
                if (this._errorText != null)
                {
                    this._errorText.text = value;
                }
            }
        }

        public List<Text> TabTexts
        {
            get
            {
                return this._tabTexts;
            }
        }

        /// <summary>
        /// Texts are paired with list entries by position; a text with no matching entry keeps its
        /// current string, and extra entries are ignored.
        /// </summary>
        public void SetTabTexts(List<Components.CombineTabInfo> list)
        {
            var index = 0;
            foreach (var textUi in this._tabTexts)
            {
                var info = list.ElementAtOrDefault(index);
                if (info != null)
                {
                    textUi.text = info.name;
                }

                index++;
            }
        }

        /// <summary>
        /// Every slot is disposed first, so a null list clears all slots and a shorter list leaves
        /// the remaining slots empty. Each filled slot gets the slot-click handler attached after
        /// SetData.
        /// </summary>
        public void SetSlots(List<Entity.CombiningSlotEntity> list)
        {
            var index = 0;
            foreach (var slot in this._slots)
            {
                slot.Dispose();
                if (list == null)
                {
                    continue;
                }
                var data = list.ElementAtOrDefault(index);
                if (data != null)
                {
                    slot.SetData(data);
                    slot.OnItemClik += this.SlotOnOnItemClik;
                }
                
                index++;
            }
        }

        /// <summary>
        /// The main slot is always cleared first; passing null leaves it empty.
        /// </summary>
        public void SetMainSlot(Entity.CombiningSlotEntity slot)
        {
            if (this._mainSlot != null)
            {
                this._mainSlot.Dispose();
                if (slot != null)
                {
                    this._mainSlot.SetData(slot);
                }
            }
        }

        /// <summary>
        /// A null or empty list hides the grid. Otherwise running coroutines are stopped so a
        /// previous LazyAddItems chain cannot keep appending old entries, and a new chain starts at
        /// index 0.
        /// </summary>
        public void SetComponents(List<Entity.CombiningItemEntity> list)
        {
            var isEmpty = list.IsNullOrEmpty();
            this._container.gameObject.SetActive(!isEmpty);
            this.ClearContent();
            if (isEmpty)
            {
                return;
            }
            this.StopAllCoroutines();
            this.StartCoroutine(this.LazyAddItems(list, 0));
        }

        /// <summary>
        /// Refreshes every grid item whose Id and Level both match; entries that LazyAddItems has
        /// not created yet are not touched.
        /// </summary>
        public void UpdateContentItem(Entity.CombiningItemEntity data)
        {
            if (this._componentsItemList != null)
            {
                foreach (var item in this._componentsItemList)
                {
                    if (item.Id == data.Id && item.Level == data.Level)
                    {
                        item.SetData(data);
                    }
                }
            }
        }

        public void Dispose()
        {
            this.ClearContent();
        }

        /// <summary>
        /// Items already destroyed by Unity test false and are skipped; the rest are unsubscribed,
        /// disposed and put back in the pool before the list is cleared.
        /// </summary>
        private void ClearContent()
        {
            foreach(var item in this._componentsItemList)
            {
                if (!item)
                {
                    continue;
                }
                item.OnItemClik -= this.OnItemClik;
                item.Dispose();
                item.PutInPool();
            }
            this._componentsItemList.Clear();
        }

        /// <summary>
        /// Adds the item at index, then waits for the end of the frame and starts a fresh coroutine
        /// for the next index. For three entries, item 0 is added now, item 1 after this frame ends
        /// and item 2 after the next. Because each step is its own coroutine, StopAllCoroutines is
        /// what ends a chain. If the pool returns null that entry is skipped, but the chain
        /// continues.
        /// </summary>
        private IEnumerator LazyAddItems(List<Entity.CombiningItemEntity> list, int index = 0)
        {
            var requirementItem = PoolExtentions.GetInstance(this._prefab);
            if (requirementItem != null)
            {
                // Passing false keeps the instance's local layout values instead of preserving its
                // world position, so the grid can place it.
                requirementItem.transform.SetParent(this._container.transform, false);
                this._componentsItemList.Add(requirementItem);
                requirementItem.SetData(list[index]);
                requirementItem.OnItemClik += this.OnItemClik;
            }

            index++;
            if (index >= list.Count)
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();
            this.StartCoroutine(this.LazyAddItems(list, index));
        }

        private void OnButtonCombineClick()
        {
            this._onButtonCombine.Invoke();
        }

        private void OnItemClik(int id, int level)
        {
            this._onItemClick.Invoke(id, level);
        }

        private void SlotOnOnItemClik(int id, int level)
        {
            this._onSlotClick.Invoke(id, level);
        }

        /// <summary>
        /// Reacts only to a toggle turning on, so the off event from the previously active toggle
        /// is ignored and only the new tab is reported.
        /// </summary>
        private void OnToggleSelected(bool value)
        {
            if (value)
            {
                this._onToggleSelect.Invoke(this.SelectedTab);
            }
        }
    }
}
