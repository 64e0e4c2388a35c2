/*
 * Holds the localization keys and the confirm and close callbacks that UpdateAppWindowMediator
 * reads to show and handle the update-app prompt.
 */
using UnityEngine.Events;

namespace Pirates.UI.WindowsData
{
	using Managers;

	public class UpdateAppWindowData : WindowData
	{
		public string Title;
		public string Text;
		public string ButtonText;
		public ConfirmationWindowCallback Confirm;
		public ConfirmationWindowCallback Close;

		public UpdateAppWindowData(string title, string text, string buttonText, ConfirmationWindowCallback confirm, ConfirmationWindowCallback close)
		{
			Title = title;
			Text = text;
			ButtonText = buttonText;
			Confirm = confirm;
			Close = close;
		}
	}
}
