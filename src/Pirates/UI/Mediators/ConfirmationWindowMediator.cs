/*
 * Drives the shared confirmation window. On show it reads a ConfirmationWindowData, fills in a
 * default cancel label, pushes the data to the view and picks one of three skins by State, passing
 * title, message and button keys through localization. A confirm click closes the window and then
 * runs CallAction. The close button either goes back or closes and runs CloseCallback. Listeners
 * on the view are added in Mediate, and HideStart clears the button callbacks so that a later show
 * starts with none.
 */
using Injection;
using Managers;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	using Managers;
	using Views;
	using WindowsData;
	using Pirates;

	public class ConfirmationWindowMediator : BaseWindowMediator<ConfirmationWindowView>
	{
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private ITimer _timer;
		[Inject] private ISpriteManager _spriteManager;

		public override void Mediate(object value)
		{
			base.Mediate(value);

			if (Target != null)
			{
				Target.Initialize(_spriteManager);
				Target.ON_CONFIRM_CLICK += OnConfirmClick;
			}
		}

		public override void UnMediate()
		{
			base.UnMediate();

			if (Target != null)
			{
				Target.ON_CONFIRM_CLICK -= OnConfirmClick;
			}
		}

		private ConfirmationWindowData _data;

		public override void ShowStart()
		{
			base.ShowStart();

			// Anything other than a ConfirmationWindowData closes the window at once with a false
			// result.
			_data = Data as ConfirmationWindowData;

			if (_data == null)
			{
				Close(false);
				return;
			}

			// Fills the cancel label before SetData, so the view shows a localized default when
			// the caller gave none.
			if (string.IsNullOrEmpty(_data.NoButtonText))
			{
				_data.NoButtonText = _localizationManager.Get("no");
			}

			Target.SetData(_data);

			if (_data != null)
			{
				// States other than these three get no skin call here.
				switch (_data.State)
				{
					case ConfirmationWindowData.ConfirmationState.YES_NO:
						Target.SetYesNoSkin(
							_localizationManager.Get(_data.Title),
							_localizationManager.Get(_data.Message),
							_localizationManager.Get(_data.OkButtonText),
							_localizationManager.Get(_data.NoButtonText)
						);
						break;
					case ConfirmationWindowData.ConfirmationState.BUY_OF_CRYSTALS:
						Target.SetBuyOfCrystalsSkin(
							_localizationManager.Get(_data.Title),
							_localizationManager.Get(_data.Message),
							_data.Price
						);
						break;
					case ConfirmationWindowData.ConfirmationState.BUY_CRYSTAL:
						Target.SetBuyCrystalSkin(
							_localizationManager.Get(_data.Title),
							_localizationManager.Get(_data.Message),
							_localizationManager.Get(_data.OkButtonText)
						);
						break;
				}
			}
		}

		protected override void OnCloseButton()
		{
			// With CloseAsBack set, the window goes back instead of closing, and CloseCallback is
			// not run.
			if (_data.CloseAsBack)
			{
				Back();
			}
			else
			{
				base.OnCloseButton();
				CallCloseAction();
			}
		}

		private void OnConfirmClick()
		{
			Close(true);
			CallConfirmAction();
		}

		private void CallConfirmAction()
		{
			if (_data != null && _data.CallAction != null)
			{
				_data.CallAction.Invoke();
			}
		}

		private void CallCloseAction()
		{
			if (_data != null && _data.CloseCallback != null)
			{
				_data.CloseCallback.Invoke();
			}
		}

		public override void HideStart()
		{
			base.HideStart();
			if (Target != null)
			{
				Target.ClearCallback();
			}
		}
	}
}
