/*
 * Settings for a confirmation window: localization keys for the title, message and buttons, a
 * price, a display State, and the confirm and close callbacks. Each constructor fixes the State.
 * The two text constructors give YES_NO, the callback-only one gives BUY_CRYSTAL with fixed keys,
 * and the price one gives BUY_OF_CRYSTALS. All fields are public and can be changed after
 * construction. No constructor sets ShowNoButton, so it starts false.
 */
using UnityEngine;

namespace Pirates.UI.WindowsData
{
	using Managers;

	/// <summary>
	/// Parameterless callback type for confirm and close actions, also used by UpdateAppWindowData.
	/// </summary>
	public delegate void ConfirmationWindowCallback();

	public class ConfirmationWindowData : WindowData
	{
		public enum ConfirmationState
		{
			BUY_RESOURCES,
			BUY_CRYSTAL,
			YES_NO,
			BUY_OF_CRYSTALS,
			BUY_MANY_RESOURCES,
			BUY_OF_RESOURCES,
			YES_NO_RESOURCES,
			ITEM_BUY
		}

		public float Price;
		public int TradedResourceCount;
        public int ResourceType;
		public string Message;
		public string Title;
		public string OkButtonText;
		public string NoButtonText;
		public bool TimerPrice;
		public ConfirmationWindowCallback CallAction;
		public ConfirmationWindowCallback CloseCallback;
		public ConfirmationState State;
		public ConfirmationResource[] Resources;
		public bool CloseAsBack;
		public bool ShowNoButton;

		public ConfirmationWindowData() { }

		/// <summary>
		/// Leaves NoButtonText null, so the mediator fills it with the localized default on show.
		/// </summary>
		public ConfirmationWindowData(string titleText, string message, ConfirmationWindowCallback callbackAction = null, ConfirmationWindowCallback closeCallback = null, bool closeAsBack = false)
		{
			Title = titleText;
			CallAction = callbackAction;
			CloseCallback = closeCallback;
			Message = message;
			OkButtonText = UIText.OK;

			State = ConfirmationState.YES_NO;

			CloseAsBack = closeAsBack;
		}

		public ConfirmationWindowData(string titleText, string message, string confirmButtonText, ConfirmationWindowCallback callbackAction, ConfirmationWindowCallback closeCallback = null, bool closeAsBack = false)
		{
			Title = titleText;
			CallAction = callbackAction;
			CloseCallback = closeCallback;
			Message = message;
			OkButtonText = confirmButtonText;
			NoButtonText = UIText.NO;

			State = ConfirmationState.YES_NO;

			CloseAsBack = closeAsBack;
		}

		/// <summary>
		/// Fixed keys for the not-enough-gems prompt, shown with the BUY_CRYSTAL skin.
		/// </summary>
		public ConfirmationWindowData(ConfirmationWindowCallback callbackAction, ConfirmationWindowCallback closeCallback = null)
		{
			Title = "not_enough_gems_up";
			Message = "err_not_enough_gems";
			CallAction = callbackAction;
			CloseCallback = closeCallback;
			State = ConfirmationState.BUY_CRYSTAL;
			OkButtonText = UIText.Buy;
		}

		/// <summary>
		/// The price is shown on the crystal resource button, truncated to a whole number.
		/// </summary>
		public ConfirmationWindowData(string titleText, string mesage, float price, bool timerPrice, ConfirmationWindowCallback callbackAction, ConfirmationWindowCallback closeCallback = null)
		{
			Title = titleText;
			CallAction = callbackAction;
			CloseCallback = closeCallback;
			Price = price;
			Message = mesage;
			TimerPrice = timerPrice;
			State = ConfirmationState.BUY_OF_CRYSTALS;
		}
	}

	public class ConfirmationResource
	{
		public int price;
		public int tradedResourceCount;
		public int resourceType;
	}
}
