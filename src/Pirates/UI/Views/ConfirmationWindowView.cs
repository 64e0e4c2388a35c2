/*
 * View for confirmation dialogs with three layouts: a yes/no pair, a crystal price button, and a
 * single buy-crystal confirm. Each skin call clears three visibility flags, sets the ones its
 * layout needs, writes the texts, adds the confirm event as a click listener and then applies the
 * flags to the containers. Clicking either confirm target raises ON_CONFIRM_CLICK, and Start wires
 * the cancel button to the base close handler. Because every skin call adds a listener,
 * ClearCallback must run between shows; otherwise one click would raise the event once for each
 * earlier show.
 */
using System;
using Managers;
using Pirates;
using Pirates.ConfirmationWindow.Components;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Pirates.Types;

namespace Pirates.UI.Views
{
	using Managers;
	using WindowsData;
	using ConfirmationWindow.Components;
	using Pirates;

	public class ConfirmationWindowView : BaseWindowView
	{
		public event Action ON_CONFIRM_CLICK
		{
			add { _onConfirmClick.Add(value); }
			remove { _onConfirmClick.Remove(value); }
		}

		#region Inspector properties

		[SerializeField]
		private Button _cancelButton;
		[SerializeField]
		private Text _cancelButtonText;

		[SerializeField]
		private Text _mainText;

		[SerializeField]
		private GameObject _confirmationContainer;
		[SerializeField]
		private Button _confirmationButton;
		[SerializeField]
		private Text _confirmButtonText;

		[SerializeField]
		private GameObject _resourceContainer;
		[SerializeField]
		private ResourceButton _resourceButton;

		#endregion

		private bool _tikedPrice;
		private ConfirmationWindowData _data;

		private float _price;
		private float _finishTime;

		private bool _resourceContainerVisible;
		private bool _confirmationContainerVisible;
		private bool _mainTextVisible;

		private readonly OneListener _onConfirmClick = new OneListener();

		/// <summary>
		/// Null data is ignored. Cancel visibility follows ShowNoButton, which none of the
		/// ConfirmationWindowData constructors sets. The cancel button is therefore hidden unless
		/// the caller sets that field or EnableCancelButton turns it on later.
		/// </summary>
		public void SetData(ConfirmationWindowData data)
		{
			if (data == null)
			{
				return;
			}

			if (_cancelButtonText)
			{
				_cancelButtonText.text = data.NoButtonText;
			}

			if (_cancelButton)
			{
				_cancelButton.gameObject.SetActive(data.ShowNoButton);
			}
		}

		/// <summary>
		/// Must run before SetBuyOfCrystalsSkin so the resource button can resolve its icon.
		/// </summary>
		public void Initialize(ISpriteManager spriteManager)
		{
			_resourceButton.Initialize(spriteManager);
		}

		public bool EnableCancelButton
		{
			set
			{
				if (_cancelButton) _cancelButton.gameObject.SetActive(value);
			}
		}

		public void SetYesNoSkin(string title, string message, string yesButtonText, string noButtonText)
		{
			HideAllObjects();

			_confirmationContainerVisible = true;
			_mainTextVisible = true;

			TitleLabel = title;
			_confirmationButton.onClick.AddListener(_onConfirmClick.Invoke);

			_mainText.text = message;
			_confirmButtonText.text = yesButtonText;
			_cancelButtonText.text = noButtonText;

			SetObjectsVisible();
		}

		public void SetBuyOfCrystalsSkin(string title, string message, float price, bool timerPrice = false)
		{
			HideAllObjects();

			_resourceContainerVisible = true;
			_mainTextVisible = true;

			TitleLabel = title;
			_mainText.text = message;
			// The float price is cast to int, so a fractional price is truncated: 12.9 shows as
			// 12.
			_resourceButton.SetData((int)ResourceType.CRYSTAL, (int)price);
			_resourceButton.ButtonComponent.onClick.AddListener(_onConfirmClick.Invoke);

			SetObjectsVisible();
		}

		public void SetBuyCrystalSkin(string title, string text, string confirmButtonText)
		{
			HideAllObjects();

			_mainTextVisible = true;
			_confirmationContainerVisible = true;

			_confirmButtonText.text = confirmButtonText;
			TitleLabel = title;
			_mainText.text = text;

			_confirmationButton.onClick.AddListener(_onConfirmClick.Invoke);

			SetObjectsVisible();
		}

		private void HideAllObjects()
		{
			_resourceContainerVisible = false;
			_confirmationContainerVisible = false;
			_mainTextVisible = false;
		}

		private void SetObjectsVisible()
		{
			SetActiveObject(_resourceContainer, _resourceContainerVisible);
			SetActiveObject(_confirmationContainer, _confirmationContainerVisible);
			// Main text visibility is applied to the text's parent object, not to the Text itself.
			SetActiveObject(_mainText.transform.parent.gameObject, _mainTextVisible);
		}

		/// <summary>
		/// Null objects are skipped, and SetActive is called only when the active state actually
		/// changes.
		/// </summary>
		private void SetActiveObject(GameObject item, bool visible)
		{
			if (item == null)
			{
				return;
			}

			if (item.activeSelf && !visible)
			{
				item.gameObject.SetActive(false);
			}
			else if (!item.activeSelf && visible)
			{
				item.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Removes every listener on both confirm targets, including any not added by the skin
		/// methods.
		/// </summary>
		public void ClearCallback()
		{
			if (_confirmationButton != null)
			{
				_confirmationButton.onClick.RemoveAllListeners();
			}

			if (_resourceButton != null && _resourceButton.ButtonComponent != null)
			{
				_resourceButton.ButtonComponent.onClick.RemoveAllListeners();
			}
		}

		private void Start()
		{
			if (_cancelButton && _cancelButton)
			{
				_cancelButton.onClick.AddListener(OnCloseBtnHandler);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (_cancelButton)
			{
				_cancelButton.onClick.RemoveListener(OnCloseBtnHandler);
			}
		}
	}
}
