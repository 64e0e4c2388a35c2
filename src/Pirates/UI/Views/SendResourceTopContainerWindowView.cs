/*
 * Passive view for the upper panel of the send window. It holds inspector-assigned texts, the user
 * icon, the send button with its switcher, and two containers that
 * SendResourceTopContainerMediator shows and hides together. Each setter writes one string or
 * sprite into one field with no formatting, so amounts, percentages and times arrive already
 * formatted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class SendResourceTopContainerWindowView : MonoBehaviour
	{
		public void Initialize()
		{
		}

		public Button SendButton
		{
			get
			{
				return _sendButton;
			}
		}

		public ShaderSwitcher SendButtonShaderSwitcher
		{
			get
			{
				return _sendButtonShaderSwitcher;
			}
		}

		public GameObject UserInfoContainer
		{
			get
			{
				return _userInfoContainer;
			}
		}

		public GameObject ResourceCalculationContainer
		{
			get
			{
				return _resourceCalculationContainer;
			}
		}

		public void SetUserIcon(AsyncSprite icon)
		{
			_userIcon.SetSprite(icon);
		}

		public void SetTitleText(string value)
		{
			_title.text = value;
		}

		public void SetUserName(string value)
		{
			_userName.text = value;
		}

		public void SetCampaingDuringText(string value)
		{
			_campaignDuringText.text = value;
		}

		/// <summary>
		/// Receives the march time already turned into text by the mediator's TimeFormat.
		/// </summary>
		public void SetCampaingDuringValue(string value)
		{
			_campaignDuringValue.text = value;
		}

		public void SetSelectResourceText(string value)
		{
			_selectedResourceText.text = value;
		}

		public void SetSelectResoureValue(string value)
		{
			_selectedResourceValue.text = value;
		}

		/// <summary>
		/// Gets the localized caption with the percentage appended, while SetTaxValue gets the bare
		/// "N%" text.
		/// </summary>
		public void SetTaxText(string value)
		{
			_taxText.text = value;
		}

		public void SetTaxValue(string value)
		{
			_taxValue.text = value;
		}

		public void SetTaxResourceValue(string value)
		{
			_taxResourceValue.text = value;
		}

		public void SetSendResourceText(string value)
		{
			_sendResourceText.text = value;
		}

		public void SetSendValue(string value)
		{
			_sendResourceValue.text = value;
		}

		public void SetSendButtonText(string value)
		{
			_sendButtonText.text = value;
		}

		[SerializeField]
		private ImageOverride _userIcon;

		[SerializeField]
		private Text _title;

		[SerializeField]
		private Text _userName;

		[SerializeField]
		private Text _campaignDuringText;

		[SerializeField]
		private Text _campaignDuringValue;

		/// <summary>
		/// Space only adds a gap in the inspector layout.
		/// </summary>
		[Space(10f)]
		[SerializeField]
		private Text _selectedResourceText;

		[SerializeField]
		private Text _selectedResourceValue;

		[SerializeField]
		private Text _taxText;

		[SerializeField]
		private Text _taxValue;

		[SerializeField]
		private Text _taxResourceValue;

		[SerializeField]
		private Text _sendResourceText;

		[SerializeField]
		private Text _sendResourceValue;

		/// <summary>
		/// The window mediator's OnSendClick repeats the base-attack check that greys this button.
		/// </summary>
		[SerializeField]
		private Button _sendButton;

		[SerializeField]
		private Text _sendButtonText;

		[SerializeField]
		private ShaderSwitcher _sendButtonShaderSwitcher;

		[SerializeField]
		private GameObject _userInfoContainer;

		[SerializeField]
		private GameObject _resourceCalculationContainer;
	}
}
