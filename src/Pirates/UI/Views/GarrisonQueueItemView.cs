/*
 * One unit slot in the garrison queue. A first tap on an unselected slot only raises SELECT. On a
 * selected slot, each COUNT event from the icon's counter removes one unit and raises CHANGE. The
 * END event closes the press with one more removal and a REMOVE carrying the total taken since the
 * press began. The remove button empties the whole slot the same way. In empty mode the counter
 * events are not hooked, and the remove button only asks for selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Records;
using Utilities;

using UI.Windows;
using Common.Data;
using Locations.Logics;

namespace Pirates.UI.Views
{

    public class GarrisonQueueItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _unitIcon;
        [SerializeField]
        private ButtonCounter _iconButtonComponent;
        [SerializeField]
        private Button _removeButton;
        [SerializeField]
        private Text _countText;
        [SerializeField]
        private Image _selectGlow;

        /// <summary>
        /// Slot number assigned by the owner, used to tell slots apart on selection.
        /// </summary>
        private int _slot;
        private bool _selected;
        private bool _emptyMode;

        /// <summary>
        /// Count at the start of the current press sequence; REMOVE reports the difference from it.
        /// </summary>
        private int _previousCount = 0;

        /// <summary>
        /// _itemWasPressed marks an open press sequence, and _needRemove makes the next icon
        /// handling report REMOVE.
        /// </summary>
        private bool _itemWasPressed;
        private bool _needRemove;

        private ItemLevelCount _itemLevelCount;

        private readonly OneListener<GarrisonQueueItemView> _onChange = new OneListener<GarrisonQueueItemView>();
        public event Action<GarrisonQueueItemView> CHANGE
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        private readonly OneListener<GarrisonQueueItemView> _onSelect = new OneListener<GarrisonQueueItemView>();
        public event Action<GarrisonQueueItemView> SELECT
        {
            add { _onSelect.Add(value); }
            remove { _onSelect.Remove(value); }
        }

        private readonly OneListener<GarrisonItemLevelCount> _onRemove = new OneListener<GarrisonItemLevelCount>();
        public event Action<GarrisonItemLevelCount> REMOVE
        {
            add { _onRemove.Add(value); }
            remove { _onRemove.Remove(value); }
        }
           
        public void Initialize(int id, int level, int slot, bool emptyMode = false)
        {
            _slot = slot;
            _emptyMode = emptyMode;
            // A pooled item may return with a press sequence still open; a new one starts clean.
            _itemWasPressed = false;
            _needRemove = false;

            _itemLevelCount = new ItemLevelCount(id, level, 0);

            if(!_emptyMode)
            { 
                _iconButtonComponent.COUNT += OnCountHandler;
                _iconButtonComponent.END += OnEndHandler;
            }
            _removeButton.onClick.AddListener(OnRemoveButtonClick);
        }

        public ButtonCounter ButtonCounter
        {
            get
            {
                return _iconButtonComponent;
            }
        }

        public ItemLevelCount ItemLevelCount
        {
            get
            {
                return _itemLevelCount;
            }
        }

        public int Slot
        {
            get
            {
                return _slot;
            }
        }

        public void SetIcon(AsyncSprite icon)
        {
            if(_unitIcon != null)
            {
                _unitIcon.SetSprite(icon);
            }
        }

        public void SetCount(int count)
        {
            if (_countText != null)
            {
                // For example, 3 shows "3x". The count is stored even when there is no label.
                _countText.text = count + "x";
            }

            _itemLevelCount.count = count;
        }

        private void OnCountHandler(int count)
        {
            OnIconClick(count);
        }

        private void OnEndHandler (int count)
        {
            // The flag is set first so that the decrement in OnIconClick is followed by a REMOVE.
            _needRemove = true;
            OnIconClick(count);
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selectGlow.gameObject.SetActive(value);
                _selected = value;
            }
        }

        private void OnIconClick(int count)
        {
            // The count argument is not used; each event removes exactly one unit.
            if (_selected)
            {
                if (!_itemWasPressed)
                {
                    // Trace: count 5, COUNT to 4, COUNT to 3, END to 2; REMOVE then reports 5 - 2
                    // = 3.
                    _previousCount = _itemLevelCount.count;
                    _itemWasPressed = true;
                }

                if (_itemLevelCount.count > 0)
                {
                    _itemLevelCount.count--;

                    if(_needRemove)
                    { 
                        CalculateRemove();
                        _needRemove = false;
                    }
   
                    _onChange.Invoke(this);
                }
                else
                {
                    Common.Utilities.Logger.Log("fdg");

                    // At zero nothing is taken and no CHANGE is raised, but a closing END still
                    // reports what the press removed.
                    if (_needRemove)
                    {
                        CalculateRemove();
                        _needRemove = false;
                    }
                }
            }
            else
            {
                _onSelect.Invoke(this);
            }
        }

        private void CalculateRemove()
        {
            if (_selected)
            {
                // Reports nothing unless the slot is selected. Closing the press sequence makes
                // the next press record a new starting count.
                _itemWasPressed = false;

                int removeCount = _previousCount - _itemLevelCount.count;
                _onRemove.Invoke(new GarrisonItemLevelCount(_itemLevelCount.id, _itemLevelCount.level, removeCount));
            }
        }

        private void OnRemoveButtonClick()
        {
            if(_emptyMode)
            {
                // Empty mode has nothing to remove, so the button only requests selection.
                if(!_selected)
                {
                    _onSelect.Invoke(this);
                }
                return;
            }

            if (_selected)
            {
                RemoveSlot();
            }
            else
            {
                // RemoveSlot reports REMOVE only if the SELECT handler has set Selected by the
                // time it returns; CHANGE is raised either way.
                _onSelect.Invoke(this);
                RemoveSlot(); 
            }
        }

        private void RemoveSlot()
        {
            // For example, with count 4, REMOVE reports 4 and CHANGE carries count 0, which makes
            // the owner drop the slot.
            _previousCount = _itemLevelCount.count;
            _itemLevelCount.count = 0;

            CalculateRemove();
            _onChange.Invoke(this);
        }
    }
}
