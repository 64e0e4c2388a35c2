/*
 * One entry in a unit-creation queue, holding the CreateUnitItemData it shows. Clicks on the
 * counter icon and on the remove button are passed on to subscribers with that data. LockItem
 * greys the entry through the optional ShaderSwitcher, hides the remove button and makes both
 * click handlers do nothing until UnlockItem. Call Initialize once, then SetCount, before clicks
 * can deliver data.
 */
using System;
using System.Collections.Generic;
using Common.Data;
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class CreateUnitQueueItemView : MonoBehaviour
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
        private ShaderSwitcher _shaderSwitcher;

        private int _id;
        private int _level;

        private int _count;

        private bool _lock;

        /// <summary>
        /// Stays null until SetCount is called, so clicks before then pass null to subscribers.
        /// </summary>
        private CreateUnitItemData _itemLevelCount;

        /// <summary>
        /// Backed by _onIconClick, so it fires on the icon's COUNT and END callbacks, not on the
        /// remove button.
        /// </summary>
        public event Action<CreateUnitItemData> REMOVE_ITEM
        {
            add { _onIconClick.Add(value); }
            remove { _onIconClick.Remove(value); }
        }

        public event Action<CreateUnitItemData> REMOVE_GROUP
        {
            add { _onRemoveButtobClick.Add(value); }
            remove { _onRemoveButtobClick.Remove(value); }
        }

        private readonly OneListener<CreateUnitItemData> _onIconClick = new OneListener<CreateUnitItemData>();
        private readonly OneListener<CreateUnitItemData> _onRemoveButtobClick = new OneListener<CreateUnitItemData>();

        /// <summary>
        /// Each call subscribes the handlers again, so calling it twice makes every click fire
        /// twice.
        /// </summary>
        public void Initialize(int id, int level)
        {
            _id = id;
            _level = level;

            _iconButtonComponent.COUNT += OnIconClick;
            _iconButtonComponent.END += OnIconClick;
            _removeButton.onClick.AddListener(OnRemoveButtonClick);
        }

        public void SetIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_unitIcon, icon);
        }

        public void SetCount(CreateUnitItemData item)
        {
            _itemLevelCount = item;
            // The shown count is prefixed with "x", so a count of 3 displays as "x3".
            _countText.text = "x" + item.count;
            _count = item.count;
        }

        public ItemLevelCount ItelLevelCount
        {
            get { return _itemLevelCount; }
        }

        /// <summary>
        /// Returns early if already locked, so repeated calls do not toggle the shader or the
        /// button again.
        /// </summary>
        public void LockItem()
        {
            if (_lock) return;

            _lock = true;

            if (_shaderSwitcher != null)
            {
                _shaderSwitcher.Switch(true);
            }

            _removeButton.gameObject.SetActive(false);
        }

        public void UnlockItem()
        {
            if (!_lock) return;

            _lock = false;

            if(_shaderSwitcher != null)
            {
                _shaderSwitcher.Switch(false);
            }

            _removeButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// The count passed by ButtonCounter is ignored, and the stored item data is sent instead.
        /// </summary>
        private void OnIconClick(int count)
        {
            if(!_lock)
            {
                _onIconClick.Invoke(_itemLevelCount);
            }
        }

        private void OnRemoveButtonClick()
        {
            if(!_lock)
            {
                _onRemoveButtobClick.Invoke(_itemLevelCount);
            }
        }
    }
}
