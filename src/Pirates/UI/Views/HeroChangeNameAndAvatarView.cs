/*
 * Draws the hero name and avatar window from one entity and turns button and avatar clicks into
 * events for its mediator. SetData first marks the current avatar as selected, which raises the
 * select event, then rebuilds the avatar row and fills the texts, counts and icons. The row reuses
 * existing child items, creates more from a prefab and destroys extras. The stored selection is
 * sent with apply and buy clicks; after any avatar click it holds that avatar's unit id rather
 * than a list position.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using MVC;

namespace Pirates.UI.Views
{
    public class HeroChangeNameAndAvatarView : BaseWindowView
    {
        [SerializeField]
        private ImageOverride _heroAvatar;
        [SerializeField]
        private HorizontalLayoutGroup _avatarsContainer;
        [SerializeField]
        private GameObject _prefab;
        [SerializeField]
        private GameObject _bottomContainer;
        [SerializeField]
        private Text _countText;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private GameObject _buttonBuyContainer;
        [SerializeField]
        private Image _buttonBuyIcon;
        [SerializeField]
        private Text _itemCostText;
        [SerializeField]
        private Text _buttonBuyText;
        [SerializeField]
        private GameObject _buttonApplyContainer;
        [SerializeField]
        private Text _buttonApplyText;
        [SerializeField]
        private int _defaultIndex;
        [SerializeField]
        private Text _availableLbl;
        [SerializeField]
        private Text _notAvailable;
        [SerializeField]
        private ShaderSwitcher _applyButtonSwitcher;
        [SerializeField]
        private ShaderSwitcher _buyButtonSwitcher;
        [SerializeField]
        private ImageOverride _itemIcon;
        [SerializeField]
        private Text _nameField;
        [SerializeField]
        private Text _changeButton;
        
        /// <summary>
        /// Set from the entity in SetData, then replaced by OnSelectAvatar with the selected unit
        /// id. This is the value that apply and buy send.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Unit id of the hero's current avatar, compared against clicked ids to switch the button
        /// shaders.
        /// </summary>
        private int _avatarID;
        
        public event Action<string> OnClickChangeName
        {
            add { _onClickChangeName.Add(value); }
            remove { _onClickChangeName.Remove(value); }
        }
        public event Action<int> OnClickSelectAvatar
        {
            add { _onClickSelectAvatar.Add(value); }
            remove { _onClickSelectAvatar.Remove(value); }
        }
        public event Action<int> OnClickApplyAvatar
        {
            add { _onClickApplyAvatar.Add(value); }
            remove { _onClickApplyAvatar.Remove(value); }
        }
        public event Action<int> OnClickBuyAvatar
        {
            add { _onClickBuyAvatar.Add(value); }
            remove { _onClickBuyAvatar.Remove(value); }
        }
        
        readonly OneListener<string> _onClickChangeName = new OneListener<string>();
        readonly OneListener<int> _onClickSelectAvatar = new OneListener<int>();
        readonly OneListener<int> _onClickApplyAvatar = new OneListener<int>();
        readonly OneListener<int> _onClickBuyAvatar = new OneListener<int>();

        public string HeroName
        {
            get
            {
                // Unity's object test treats a missing or destroyed Text as false, so the getter
                // returns an empty string in that case.
                if (_nameField)
                {
                    return _nameField.text;
                }
                return string.Empty;
            }
            set
            {
                if (_nameField)
                {
                    _nameField.text = value;
                }
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        public int DefaultIndex
        {
            get { return _defaultIndex; }
        }

        public AsyncSprite HeroAvatarIcon
        {
            get
            {
                if (_heroAvatar)
                {
                    return _heroAvatar.GetSprite();
                }
                return null;
            }
            set
            {
                if (_heroAvatar)
                {
                    _heroAvatar.SetSprite(value);
                }
            }
        }

        public void SetData(HeroChangeAvatarEntity data)
        {
            if (data == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            _selectedIndex = data.SelectedIndex;
            _avatarID = data.CurrentAvatarID;
            
            // Marks the current avatar before the row is rebuilt. This also raises
            // OnClickSelectAvatar, and any preview set in response is replaced below by
            // data.HeroAvatarIcon.
            OnSelectAvatar(_avatarID);
            
            UpdateItems(data.HeroAvatars);

            if (_title)
            {
                _title.text = data.Title;
            }
            
            if (_heroAvatar)
            {
                _heroAvatar.SetSprite(data.HeroAvatarIcon);
            }
            
            if (_availableLbl)
            {
                _availableLbl.text = data.AvaibleText;
            }

            if (_notAvailable)
            {
                _notAvailable.text = data.NotAvaible;
            }
            
            if (_buttonApplyText)
            {
                _buttonApplyText.text = data.ApplyText;
            }

            // Exactly one of apply and buy is shown: apply when at least one item is owned, buy
            // when the count is 0 or less.
            if (_buttonApplyContainer)
            {
                _buttonApplyContainer.SetActive(data.AvaibleQuantity > 0);
            }

            if (_buttonBuyContainer)
            {
                _buttonBuyContainer.SetActive(data.AvaibleQuantity <= 0);
            }

            if (_countText)
            {
                _countText.text = global::Utilities.TextsUtilites.GetCountableText(data.AvaibleQuantity);
            }

            if (_itemCostText)
            {
                _itemCostText.text = data.CrystallCost.ToString();
            }
            
            if (_buttonBuyText)
            {
                _buttonBuyText.text = data.BuyAndUse;
            }
            
            if (_descriptionText)
            {
                _descriptionText.text = data.ItemDescription;
            }

            if (_nameField)
            {
                _nameField.text = data.HeroName;
            }

            if (_changeButton)
            {
                _changeButton.text = data.EditText;
            }

            if (_itemIcon)
            {
                _itemIcon.SetSprite(data.ItemIcon);
            }
        }

        public void Dispose()
        {
            // Only the selection is reset; the avatar row and texts stay until the next SetData.
            _selectedIndex = 0;
        }

        public void OnApplyButtonClick()
        {
            // Sends the stored selection, which the mediator treats as a unit id.
            _onClickApplyAvatar.Invoke(SelectedIndex);
        }

        public void OnBuyButtonClick()
        {
            _onClickBuyAvatar.Invoke(SelectedIndex);
        }

        public void OnChangeNameClick()
        {
            if (_nameField == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            // Passes the current text of the name field; the mediator does not use it.
            _onClickChangeName.Invoke(_nameField.text);
        }

        private void UpdateItems(List<HeroChangeAvatarItemEntity> data)
        {
            // Existing items are reused in child order. Example: with 3 children and 5 entries, 2
            // are created from the prefab; with 3 children and 2 entries, the third child is
            // destroyed.
            var children = _avatarsContainer.GetComponentsInChildren<HeroChangeAvatarItemView>();
            var list = new List<HeroChangeAvatarItemView>(children);
            var count = data == null ? 0 : data.Count;
            for (var i = 0; i < count; i++)
            {
                if (list.Count <= i)
                {
                    // When there are too few reused items, the prefab is instantiated and parented
                    // with worldPositionStays false, so the layout group places it by its local
                    // values.
                    var instance = Instantiate(_prefab);
                    if (instance != null)
                    {
                        var item = instance.GetComponent<HeroChangeAvatarItemView>();
                        if (item != null)
                        {
                            item.transform.SetParent(_avatarsContainer.transform, false);
                            list.Add(item);
                        }
                        else
                        {
                            // A prefab instance lacking HeroChangeAvatarItemView is logged, and
                            // this entry gets no data.
                            Log.Exception(new NullReferenceException("[HeroChangeNameAndAvatarView][UpdateItems] Error create prefab"));
                            continue;
                        }
                    }
                }
                else
                {
                    list[i].Dispose();
                }
                list[i].SetData(data[i]);
                // Every item's click routes to OnSelectAvatar with that item's unit id.
                list[i].OnClick += OnSelectAvatar;
            }

            // Extras are taken from the original children array, so only items that existed before
            // this call are destroyed.
            for (var i = count; i < children.Length; i++)
            {
                Destroy(children[i].gameObject);
            }
        }

        /// <summary>
        /// id is a unit id. Both button switchers get true when it matches the current avatar and
        /// false otherwise; the select event fires before them, sending the id to the mediator's
        /// preview handler.
        /// </summary>
        private void OnSelectAvatar(int id)
        {
            SelectedIndex = id;
            _onClickSelectAvatar.Invoke(SelectedIndex);

            if (_avatarID == id)
            {
                if (_applyButtonSwitcher)
                {
                    _applyButtonSwitcher.Switch(true);
                }
                if (_buyButtonSwitcher)
                {
                    _buyButtonSwitcher.Switch(true);
                }
            }
            else
            {
                if (_applyButtonSwitcher)
                {
                    _applyButtonSwitcher.Switch(false);
                }
                if (_buyButtonSwitcher)
                {
                    _buyButtonSwitcher.Switch(false);
                }
            }
        }
    }
}
