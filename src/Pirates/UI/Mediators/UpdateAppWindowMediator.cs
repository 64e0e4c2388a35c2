/*
 * Reuses the confirmation window view for the update-app prompt. It fills the view from
 * UpdateAppWindowData with a localized title, text and button, and hides the cancel button.
 * Confirm and close clicks only invoke the data's Confirm and Close callbacks. Neither handler
 * closes the window, and Back is overridden to do nothing, so the prompt stays up until something
 * else closes it.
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

	public class UpdateAppWindowMediator : BaseWindowMediator<ConfirmationWindowView>
	{
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private ISpriteManager _spriteManager;

		public override void Mediate(object value)
		{
			if (Target != null)
			{
				Target.Initialize(_spriteManager);
				Target.ON_CONFIRM_CLICK += OnConfirmClick;
			}

			base.Mediate(value);
		}

		public override void UnMediate()
		{
			base.UnMediate();

			if (Target != null)
			{
				Target.ON_CONFIRM_CLICK -= OnConfirmClick;
			}
		}

		private UpdateAppWindowData _data;

		public override void ShowStart()
		{
			base.ShowStart();

			_data = Data as UpdateAppWindowData;

			if (_data == null)
			{
				Close(false);
				return;
			}

			Target.SetYesNoSkin(
				_localizationManager.Get(_data.Title), 
				_localizationManager.Get(_data.Text), 
				_localizationManager.Get(_data.ButtonText), 
				_localizationManager.Get(UIText.NO)
			);
			// Set after SetYesNoSkin, so the only ways out are the confirm button or the close
			// handler.
			Target.EnableCancelButton = false;
		}

		public override void HideStart()
		{
			base.HideStart();
			if (Target != null)
			{
				Target.ClearCallback();
			}
		}

		protected override void Back()
		{ }

		protected override void OnCloseButton()
		{
			CallCloseAction();
		}

		private void OnConfirmClick()
		{
			CallConfirmAction();
		}

		private void CallCloseAction()
		{
			if (_data != null && _data.Close != null)
			{
				_data.Close.Invoke();
			}
		}

		private void CallConfirmAction()
		{
			if (_data != null && _data.Confirm != null)
			{
				_data.Confirm.Invoke();
			}
		}
	}
}
