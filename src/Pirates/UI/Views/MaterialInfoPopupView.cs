/*
 * Renders MaterialInfoPopupData into serialized UI parts and relays the extract-rune button to
 * subscribers of ON_EXTRACT_RUNE_CLICK through a OneListener. SetData writes texts, icon,
 * background and glow color, and shows the bonus panel and extract button only when there is
 * content for them. Bonus rows are built from the _bonusItemView template and tracked in _bonuses
 * so that the next SetData can destroy them.
 */
namespace Pirates.UI.Views
{
	using Common;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;
	using WindowsData;

	public class MaterialInfoPopupView : BaseWindowView
	{
		[SerializeField]
		private Text _itemName;

		[SerializeField]
		private Text _itemDescription;

		[SerializeField]
		private Text _itemQuantity;

		[SerializeField]
		private ImageOverride _itemIcon;

		[SerializeField]
		private Transform _bonusWrapper;

		[SerializeField]
		private GameObject _bonusesWrapper;

		[SerializeField]
		private BonusItemView _bonusItemView;

		[SerializeField]
		private Image _background;

		[SerializeField]
		private Image[] _glows;

		[SerializeField]
		private ButtonLabel _btnExtractRune;

		private readonly OneListener _onExtractRuneEventListener = new OneListener();

		public event Action ON_EXTRACT_RUNE_CLICK
		{
			add
			{
				this._onExtractRuneEventListener.Add(value);
			}
			remove
			{
				this._onExtractRuneEventListener.Remove(value);
			}
		}

		private List<BonusItemView> _bonuses = new List<BonusItemView>();

		protected override void OnEnable()
		{
			base.OnEnable();
			// Each enable adds the listener once; OnDisable removes every runtime listener on the
			// button, including any added elsewhere in code.
			this._btnExtractRune.onClick.AddListener(this._onExtractRuneEventListener.Invoke);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			this._btnExtractRune.onClick.RemoveAllListeners();
		}

		public void SetData(MaterialInfoPopupData data)
		{
			if (data == null)
			{
				return;
			}
			this.TitleLabel = data.Title;
			// Unity's implicit bool check skips references that are unassigned or destroyed.
			if (this._itemName)
			{
				this._itemName.text = data.Name;
			}
			if (this._itemDescription)
			{
				this._itemDescription.text = data.Description;
			}
			if (this._itemQuantity)
			{
				this._itemQuantity.text = data.Quntity;
			}
			if (this._itemIcon)
			{
				this._itemIcon.SetSprite(data.Icon);
				this._itemIcon.SetNativeSize();
			}
			if (this._background)
			{
				this._background.SetSprite(data.Background);
			}
			if (this._glows != null && this._glows.Length > 0)
			{
				foreach (var glow in this._glows)
				{
					if (glow == null)
					{
						continue;
					}
					glow.color = data.GlowColor;
				}
			}
			Boolean shouldShowBonuses = (data.Bonuses != null && data.Bonuses.Length > 0);
			if (this._bonusesWrapper)
			{
				this._bonusesWrapper.SetActive(shouldShowBonuses);
			}
			if (this._btnExtractRune)
			{
				this._btnExtractRune.text = data.RuneExtractButtonLabel;
				// The button's parent object is what gets hidden, so a null or empty label hides
				// the whole button container.
				this._btnExtractRune.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(data.RuneExtractButtonLabel));
			}
			// Old rows are destroyed before new ones are created, so repeated SetData calls do not
			// stack bonus rows.
			CleanBonuses();
			if (shouldShowBonuses)
			{
				foreach (var bonusData in data.Bonuses)
				{
					if (bonusData == null)
					{
						continue;
					}
					BonusItemView bonus = GameObject.Instantiate(_bonusItemView);
					if (bonus == null)
					{
						continue;
					}
					// SetParent keeps the world transform by default, so the local scale is reset
					// to one after reparenting.
					bonus.transform.SetParent(this._bonusWrapper);
					bonus.transform.localScale = Vector3.one;
					bonus.SetData(bonusData);
					this._bonuses.Add(bonus);
				}
			}
		}

		private void CleanBonuses()
		{
			foreach (var bonus in this._bonuses)
			{
				GameObject.Destroy(bonus.gameObject);
			}
			this._bonuses.Clear();
		}
	}
}
