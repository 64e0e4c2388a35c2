/*
 * Popup view with two message lines and one action button whose clicks are relayed to subscribers
 * of BUTTON.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
	public class ClanShopInfoPopupView : BaseWindowView
	{
		[SerializeField]
		private Text _messageText1;
		[SerializeField]
		private Text _messageText2;
		[SerializeField]
		private Text _buttonText;
		[SerializeField]
		private Button _button;

		private OneListener _buttonListener = new OneListener();

		public event Action BUTTON
		{
			add
			{
				_buttonListener.Add(value);
			}
			remove
			{
				_buttonListener.Remove(value);
			}
		}
		void Awake()
		{
			if (_button)
			{
				// The button is wired once, here, to the listener's Invoke. Subscribers can then
				// be added and removed through BUTTON without touching the button's own onClick
				// list.
				_button.onClick.AddListener(_buttonListener.Invoke);
			}
		}

		public void SetContent(string message1, string message2, string buttonText)
		{
			if (_messageText1)
			{
				_messageText1.text = message1;
			}
			if (_messageText2)
			{
				_messageText2.text = message2;
			}
			if (_buttonText)
			{
				_buttonText.text = buttonText;
			}
		}
	}
}
