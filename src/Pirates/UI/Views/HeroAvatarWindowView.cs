/*
 * Builds the avatar picker. HeroAvatarItemView is one toggle that reports its Id when switched on;
 * HeroAvatarView owns a fixed array of them plus the apply and buy buttons. SetData shows only
 * items whose Id has a sprite, picks Apply or Buy by owned quantity and preselects the avatar in
 * use. Item clicks update _selectedId and raise OnClickSelectAvatar, and the buttons raise their
 * events with _selectedId. OnSelectAvatar and SetSelectedToggle index the array by id, so each
 * item's Id must equal its array position.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Core;
using Utilities;
using UnityEngine.Events;

using UIModels = Pirates.UI.Models;
using UIEntity = Pirates.UI.Entity;
using Pirates.Managers;

namespace Pirates.UI.Views
{
	public class HeroAvatarItemView : MonoBehaviour
	{
		/// <summary>
		/// Sent with the click; must match a key in the entity's Images and this item's position in
		/// the view's array.
		/// </summary>
		[SerializeField]
		private int _id;
		[SerializeField]
		private int _index;
		[SerializeField]
		private int _type;
		[SerializeField]
		private Image _image;
		[SerializeField]
		private Toggle _button;

		private readonly OneListener<int> _onClick = new OneListener<int>();
		public event Action<int> OnClick
		{
			add { _onClick.Add(value); }
			remove { _onClick.Remove(value); }
		}

		/// <summary>
		/// Resets Index only; Id and the toggle are left as they are.
		/// </summary>
		public void Dispose()
		{
			_index = -1;
		}

		/// <summary>
		/// Raises only when the toggle is on, so a toggle being switched off raises nothing.
		/// </summary>
		public void OnToggle()
		{
			if (_button != null && _button.isOn)
			{
				_onClick.Invoke(_id);
			}
		}

		public int Id
		{
			get { return this._id; }
			set { this._id = value; }
		}

		public int Index
		{
			get { return this._index; }
			set { this._index = value; }
		}

		public int Type
		{
			get { return this._type; }
			set { this._type = value; }
		}

		public Toggle Button
		{
			get { return this._button; }
			set { this._button = value; }
		}

		/// <summary>
		/// Write-only; does nothing when no Image is assigned.
		/// </summary>
		public AsyncSprite Image
		{
			set
			{
				if (_image != null)
				{
					_image.SetSprite(value);
				}
			}
		}
	}
	public class HeroAvatarView : HeroBaseView, IDisposable
	{
		[SerializeField]
		private Image _heroAvatar;
		[SerializeField]
		private HeroAvatarItemView[] _avatarViews;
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
		private Text _availableLbl;
		[SerializeField]
		private ShaderSwitcher _applyButtonSwitcher;
		[SerializeField]
		private ShaderSwitcher _buyButtonSwitcher;
		[SerializeField]
		private ImageOverride _itemIcon;

		[SerializeField] private Button _btnBuy;
		[SerializeField] private Button _btnApply;

		/// <summary>
		/// _selectedId is the highlighted avatar and _currentUsedId the one in use when SetData
		/// ran; the button switchers compare the two.
		/// </summary>
		private int _selectedId;
		private int _currentUsedId;


		private readonly OneListener<int> _onClickSelectAvatar = new OneListener<int>();
		private readonly OneListener<int> _onClickApplyAvatar = new OneListener<int>();
		private readonly OneListener<int> _onClickBuyAvatar = new OneListener<int>();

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

		protected override void OnEnable()
		{
			base.OnEnable();
			_btnApply.onClick.AddListener(OnApplyButtonClick);
			_btnBuy.onClick.AddListener(OnBuyButtonClick);
		}

		/// <summary>
		/// RemoveAllListeners clears every listener on both buttons, not only those added in
		/// OnEnable.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			_btnApply.onClick.RemoveAllListeners();
			_btnBuy.onClick.RemoveAllListeners();
		}

		public Image HeroAvatar
		{
			get { return _heroAvatar; }
		}

		public void SetData(UIEntity.HeroAvatarEntity data)
		{
			// Removing first keeps repeated SetData calls from subscribing OnSelectAvatar twice;
			// listeners come back only after a non-null entity is applied.
			RemoveListeners();
			if (data == null)
			{
				return;
			}
			_selectedId = data.SelectedIndex;
			_currentUsedId = data.SelectedIndex;
			// Switch(true) matches what OnSelectAvatar gives when the selection is the avatar in
			// use.
			if (_applyButtonSwitcher)
			{
				_applyButtonSwitcher.Switch(true);
			}
			if (_buyButtonSwitcher)
			{
				_buyButtonSwitcher.Switch(true);
			}
			UpdateItems(data);
			SetSelectedToggle();
			if (_availableLbl)
			{
				_availableLbl.text = data.AvaibleText;
			}
			if (_buttonApplyText)
			{
				_buttonApplyText.text = data.ApplyText;
			}
			if (_itemCostText)
			{
				_itemCostText.text = data.CrystallCost.ToString();
			}
			// With quantity 0 Buy is shown and Apply hidden; with 3, Apply is shown and Buy
			// hidden.
			var isApply = data.AvaibleQuantity > 0;
			if (_buttonApplyContainer)
			{
				_buttonApplyContainer.SetActive(isApply);
			}
			if (_buttonBuyContainer)
			{
				_buttonBuyContainer.SetActive(!isApply);
			}
			if (_countText)
			{
				_countText.text = global::Utilities.TextsUtilites.GetCountableText(data.AvaibleQuantity);
			}
			if (_buttonBuyText)
			{
				_buttonBuyText.text = data.BuyAndUse;
			}
			if (_descriptionText)
			{
				_descriptionText.text = data.ItemDescription;
			}
			if (_itemIcon)
			{
				_itemIcon.SetSprite(data.ItemIcon);
			}
			AddListeners();
			// Replays the in-use selection so the mediator previews it; since _selectedId already
			// equals the id, the toggle check is skipped, which lets -1 through without indexing
			// the array.
			OnSelectAvatar(_currentUsedId);
		}
		public void Dispose()
		{
			// Clears only the selection; the buttons then send -1, which the mediator refuses.
			_selectedId = -1;
		}
		private void OnApplyButtonClick()
		{
			_onClickApplyAvatar.Invoke(_selectedId);
		}

		private void OnBuyButtonClick()
		{
			_onClickBuyAvatar.Invoke(_selectedId);
		}

		private void UpdateItems(UIEntity.HeroAvatarEntity data)
		{
			foreach (var avatar in _avatarViews)
			{
				// E.g. with 4 icons, items with Id 4 or above are hidden.
				var display = data.Images.ContainsKey(avatar.Id);
				avatar.gameObject.SetActive(display);
				if (display)
				{
					avatar.Image = data.Images[avatar.Id];
				}
			}
		}

		private void AddListeners()
		{
			foreach (var it in _avatarViews)
			{
				it.OnClick += OnSelectAvatar;
			}
		}

		private void RemoveListeners()
		{
			foreach (var it in _avatarViews)
			{
				it.OnClick -= OnSelectAvatar;
			}
		}

		private void OnSelectAvatar(int id)
		{
			// Acts when the id is already selected or its toggle is now on; a click that turned a
			// toggle off is ignored.
			if (_selectedId == id || _avatarViews[id].Button.isOn)
			{
				_selectedId = id;
				_onClickSelectAvatar.Invoke(id);
				SetSelectedToggle();

				// Both switchers get true only when the selection is the avatar already in use.
				if (_applyButtonSwitcher)
				{
					_applyButtonSwitcher.Switch(_currentUsedId == _selectedId);
				}
				if (_buyButtonSwitcher)
				{
					_buyButtonSwitcher.Switch(_currentUsedId == _selectedId);
				}
			}
		}

		private void SetSelectedToggle()
		{
			for (var i = 0; i < _avatarViews.Length; i++)
			{
				// Skips destroyed or unassigned entries; only the entry at _selectedId ends up on.
				if (_avatarViews[i])
				{
					_avatarViews[i].Button.isOn = i == _selectedId;
				}
			}
		}
	}
}
