/*
 * Cell view for one captain-chest reward. Applying a model sets the icon, nominal text and count
 * text and remembers the item. A click on the cell's button raises ITEM_INFO with that item and
 * the button's RectTransform, which the popup view relays upward.
 */
using System;
using Common.Data;
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ItemCaptainChestRewardView : BehaviourWithModel<ItemCaptainChestRewardModel>
    {
        public event Action<ItemLevelCount, RectTransform> ITEM_INFO
        { 
            add { _itemInfoListener.Add(value); }
            remove { _itemInfoListener.Remove(value); }
        }
        
        [SerializeField] private ImageOverride _imgIcon;
        [SerializeField] private Text _txtNominal;
        [SerializeField] private Text _txtObjectsCount;
        [SerializeField] private Button _button;

        /// <summary>
        /// Stays null until a non-null model is applied, so a click before that reports a null
        /// item.
        /// </summary>
        private ItemLevelCount _item = null;
        private RectTransform _rectTransf;

        public RectTransform rectTransform
        {
            get
            {
                // The rect is cached on first access. The cast gives null if the button's
                // transform is not a RectTransform, and then the lookup is tried again on the next
                // access.
                if (!_rectTransf)
                {
                    _rectTransf = _button.transform as RectTransform;
                }
                return _rectTransf;
            }
        }

        private OneListener<ItemLevelCount, RectTransform> _itemInfoListener = new OneListener<ItemLevelCount, RectTransform>();

        protected override void OnApplyModel(ItemCaptainChestRewardModel model)
        {
            base.OnApplyModel(model);
            if (model == null)
            {
                return;
            }
            
            AsyncImageUtils.SetSprite(_imgIcon, model.Icon);
            _txtNominal.text = model.NominalName;
            _txtObjectsCount.text = model.ObjectsCountName;
            // The item is kept in a field so the click handler can report it without reading the
            // model again.
            _item = model.Item;
        }

        protected override void OnModelChanged(ItemCaptainChestRewardModel model)
        {
            
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The button reference is optional; without it no click handler is attached and
            // ITEM_INFO is never raised.
            if (_button)
            {
                _button.onClick.AddListener(OnButtonClick);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (_button)
            {
                // Clearing on disable keeps OnEnable from stacking a second handler on the button
                // after a re-enable.
                _button.onClick.RemoveAllListeners();
            }
        }

        private void OnButtonClick()
        {
            _itemInfoListener.Invoke(_item, rectTransform);
        }
    }
}
