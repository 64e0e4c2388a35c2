/*
 * Fills the upper panel of the send window: the recipient's icon and name, the selected amount,
 * the tax percentage, the taxed amount, the amount to send and the march time. It relays
 * send-button clicks as SEND_CLICK. Mediate must run first to store the view and wire the button.
 * The injected services must be set before SetUserInfo, SetMarchTimeToUser or Localize. All
 * amounts are computed by the caller and only formatted here.
 */
using System;
using Injection;
using Pirates.Net.Summary;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine.Events;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class SendResourceTopContainerMediator
	{
		public event Action SEND_CLICK
		{
			add
			{
				_onSendClick.Add(value);
			}
			remove
			{
				_onSendClick.Remove(value);
			}
		}

		public SendResourceTopContainerMediator()
		{
		}

		public void Mediate(SendResourceTopContainerWindowView view)
		{
			_view = view;
			_view.SendButton.onClick.AddListener(_onSendClick.Invoke);
		}

		public void SetUserInfo(UserProfileSummary data)
		{
			_view.SetUserIcon(_spriteManager.GetSprite(data.user.icon));
			_view.SetUserName(data.user.name);
		}

		public void SetSelectedResourceCount(int resourceCount)
		{
			_selectedResourceCount = resourceCount;
			_view.SetSelectResoureValue(resourceCount.FormatWhite());
		}

		public void SetTaxValue(int tax)
		{
			// The tax is kept so that Localize can rebuild the label with the number; a tax of 5
			// gives the localized text followed by " 5%".
			_taxValue = tax;
			_view.SetTaxValue(tax + "%");
		}

		public void SetResourceWithTax(int resourceCount)
		{
			_view.SetTaxResourceValue(resourceCount.FormatWhite());
		}

		public void SetresourceForSend(int resourceCount)
		{
			_view.SetSendValue(resourceCount.FormatWhite());
		}

		public void SetMarchTimeToUser(float time)
		{
			_view.SetCampaingDuringValue(_timeFormat.BuildFormat(time, false, true, true, true, true));
		}

		public void SetSendButtonActive(bool value)
		{
			// The switcher takes the inverse flag, so an active button passes false.
			_view.SendButtonShaderSwitcher.Switch(!value);
		}

		public void Show()
		{
			_view.UserInfoContainer.SetActive(true);
			_view.ResourceCalculationContainer.SetActive(true);
		}

		public void Hide()
		{
			_view.UserInfoContainer.SetActive(false);
			_view.ResourceCalculationContainer.SetActive(false);
		}

		public void Localize()
		{
			_view.SetTitleText(_localizationManager.Get("market_resource_help_clan_member_1"));
			_view.SetCampaingDuringText(_localizationManager.Get("map_monster_mache_time"));
			_view.SetSelectResourceText(_localizationManager.Get("market_resource_selected"));
			// Uses the tax last passed to SetTaxValue, so call SetTaxValue before Localize to show
			// the current percentage.
			_view.SetTaxText(_localizationManager.Get("market_resource_tax") + " " + _taxValue + "%");
			_view.SetSendResourceText(_localizationManager.Get("market_resource_to_send"));
			_view.SetSendButtonText(_localizationManager.Get(UIText.Send));
		}

		/// <summary>
		/// Zeroes only the three amount labels; user info, tax and march time stay as they are.
		/// </summary>
		public void Clear()
		{
			SetSelectedResourceCount(0);
			SetResourceWithTax(0);
			SetresourceForSend(0);
		}

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private TimeFormat _timeFormat;

		private SendResourceTopContainerWindowView _view;

		private int _selectedResourceCount;

		private int _taxValue;

		private readonly OneListener _onSendClick = new OneListener();
	}
}
