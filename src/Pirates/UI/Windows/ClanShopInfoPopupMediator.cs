/*
 * Drives the info popup from its ClanShopInfoPopupData. On show it localizes the title, both
 * messages and the button label, then subscribes to the button. A button click runs CallAction and
 * then closes the window; the close-button override runs CloseCallback.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
	public class ClanShopInfoPopupMediator : BaseWindowMediator<ClanShopInfoPopupView>
	{
		[Inject]
		private LocalizationManager _localization;
		
		public ClanShopInfoPopupMediator()
		{

		}

		public ClanShopInfoPopupData InfoData
		{
			get
			{
				// This is null when no data was passed or the data is of another type. ShowStart
				// then leaves the view unfilled and the button unsubscribed.
				return Data as ClanShopInfoPopupData;
			}
		}

		public override void ShowStart()
		{
			base.ShowStart();
			if (InfoData == null)
			{
				return;
			}
			Target.TitleLabel = _localization.Get(InfoData.TitleKey);
			string message1 = _localization.Get(InfoData.MessageKey1);
			string message2 = _localization.Get(InfoData.MessageKey2);
			string buttonText = _localization.Get(InfoData.ButtonKey);
			Target.SetContent(message1, message2, buttonText);
			Target.BUTTON += ButtonHandler;
		}

		public override void HideStart()
		{
			base.HideStart();
			Target.BUTTON -= ButtonHandler;
		}

		private void ButtonHandler()
		{
			if (InfoData != null && InfoData.CallAction != null)
			{
				InfoData.CallAction();
			}
			Close(false);
		}
		protected override void OnCloseButton()
		{
			base.OnCloseButton();
			if (InfoData != null && InfoData.CloseCallback != null)
			{
				InfoData.CloseCallback();
			}
		}
	}
	
}
