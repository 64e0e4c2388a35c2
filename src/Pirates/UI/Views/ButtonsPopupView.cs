/*
 * Popup view with two message texts and one button whose clicks are passed on to BUTTON
 * subscribers through _buttonListener.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Pirates.UI.Views
{
	public class ButtonsPopupView : BaseWindowView
	{
		public event Action BUTTON
		{
			add { _buttonListener.Add(value); }
			remove { _buttonListener.Remove(value); }
		}

        [SerializeField]
		Text _messageText1;
        [SerializeField]
        Text _messageText2;

        [SerializeField]
		Text _buttonText;

        [SerializeField]
		Button _button;

		OneListener _buttonListener = new OneListener();
    
		/// <summary>
		/// The button is wired only once, here; handlers added to BUTTON later still get clicks
		/// because they are stored in _buttonListener.
		/// </summary>
		void Awake()
		{
            if (_button)
                _button.onClick.AddListener(_buttonListener.Invoke);
		}

        /// <summary>
        /// Each text is set only if its serialized reference is assigned.
        /// </summary>
        public void SetContent(string message1, string message2, string buttonText)
		{
            if (_messageText1)
                _messageText1.text = message1;
            if (_messageText2)
                _messageText2.text = message2;
            if (_buttonText)
                _buttonText.text = buttonText;
		}
	}
}
