/*
 * Bottom strip of the send window, showing the maximum-sendable label, its value and the market
 * upgrade hint, all of which the window mediator fills in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class SendResourceBottomContainerView : MonoBehaviour
	{
		public void SetMaxResourceText(string value)
		{
			_maxResourceText.text = value;
		}

		public void SetMaxResourceValue(string value)
		{
			_maxResourceCount.text = value;
		}

		public void SetUpgradeMarketText(string value)
		{
			_upgradeMarketText.text = value;
		}

		[SerializeField]
		private Text _maxResourceText;

		[SerializeField]
		private Text _maxResourceCount;

		[SerializeField]
		private Text _upgradeMarketText;
	}
}
