/*
 * Shows the clan info tab's eight labelled buttons and re-raises their clicks as named events.
 * Awake wires each assigned button once to its listener, and SetContent writes the labels from an
 * InfoClanEntity and applies its HideButtons flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Utilities;

namespace Pirates.UI.Windows
{
	public class InfoClanTabView : MonoBehaviour
	{
		[SerializeField]
		private Text _wallText;
		[SerializeField]
		private Button _wallButton;
		[SerializeField]
		private Text _statisticText;
		[SerializeField]
		private Button _statisticsButton;
		[SerializeField]
		private Text _rotationText;
		[SerializeField]
		private Button _rotationButton;
		[SerializeField]
		private Text _battlesText;
		[SerializeField]
		private Button _battleButton;
		[SerializeField]
		private Text _helpText;
		[SerializeField]
		private Button _helpButton;
		[SerializeField]
		private Text _shopText;
		[SerializeField]
		private Button _shopButton;
		[SerializeField]
		private Text _assaultText;
		[SerializeField]
		private Button _assaultButton;
		[SerializeField]
		private Text _exitText;
		[SerializeField]
		private Button _exitButton;

		/// <summary>
		/// One listener per button; the matching public event adds and removes handlers on it, and
		/// Awake connects the button's onClick to its Invoke.
		/// </summary>
		private OneListener _wallListener = new OneListener();
		private OneListener _statisticListener = new OneListener();
		private OneListener _rotationListener = new OneListener();
		private OneListener _battleListener = new OneListener();
		private OneListener _helpListener = new OneListener();
		private OneListener _shopListener = new OneListener();
		private OneListener _assaultListener = new OneListener();
		private OneListener _exitListener = new OneListener();

		public event System.Action WALL
		{
			add { _wallListener.Add(value); }
			remove { _wallListener.Remove(value); }
		}

		public event System.Action STATISTIC
		{
			add { _statisticListener.Add(value); }
			remove { _statisticListener.Remove(value); }
		}

		public event System.Action ROTATION
		{
			add { _rotationListener.Add(value); }
			remove { _rotationListener.Remove(value); }
		}

		public event System.Action BATTLE
		{
			add { _battleListener.Add(value); }
			remove { _battleListener.Remove(value); }
		}

		public event System.Action HELP
		{
			add { _helpListener.Add(value); }
			remove { _helpListener.Remove(value); }
		}

		public event System.Action SHOP
		{
			add { _shopListener.Add(value); }
			remove { _shopListener.Remove(value); }
		}

		public event System.Action ASSAULT
		{
			add { _assaultListener.Add(value); }
			remove { _assaultListener.Remove(value); }
		}

		public event System.Action EXIT
		{
			add { _exitListener.Add(value); }
			remove { _exitListener.Remove(value); }
		}

		private void Awake()
		{
			// Each button is optional: an unassigned reference tests false, so that button gets no
			// listener and its event never fires.
			if (_wallButton)
				_wallButton.onClick.AddListener(_wallListener.Invoke);
			if (_statisticsButton)
				_statisticsButton.onClick.AddListener(_statisticListener.Invoke);
			if (_rotationButton)
				_rotationButton.onClick.AddListener(_rotationListener.Invoke);
			if (_battleButton)
				_battleButton.onClick.AddListener(_battleListener.Invoke);
			if (_helpButton)
				_helpButton.onClick.AddListener(_helpListener.Invoke);
			if (_shopButton)
				_shopButton.onClick.AddListener(_shopListener.Invoke);
			if (_assaultButton)
				_assaultButton.onClick.AddListener(_assaultListener.Invoke);
			if (_exitButton)
				_exitButton.onClick.AddListener(_exitListener.Invoke);
		}

		public void SetContent(InfoClanEntity entity)
		{
			// Labels are written for every assigned text, whether or not its button ends up
			// hidden.
			if (_wallText)
				_wallText.text = entity.Wall;

			if (_statisticText)
				_statisticText.text = entity.Statistic;

			if (_rotationText)
				_rotationText.text = entity.Rotation;

			if (_battlesText)
				_battlesText.text = entity.Battle;
			
			if (_helpText)
				_helpText.text = entity.Help;

			if (_shopText)
				_shopText.text = entity.Shop;

			if (_assaultText)
				_assaultText.text = entity.Assault;
			
			if (_exitText)
				_exitText.text = entity.Exit;

			// HideButtons affects only the wall, rotation, help, shop and exit buttons;
			// statistics, battles and assault stay visible even when viewing another clan's tab.
			if (_wallButton)
				_wallButton.gameObject.SetActive(!entity.HideButtons);
			
			if (_rotationButton)
				_rotationButton.gameObject.SetActive(!entity.HideButtons);

			if (_helpButton)
				_helpButton.gameObject.SetActive(!entity.HideButtons);

			if (_shopButton)
				_shopButton.gameObject.SetActive(!entity.HideButtons);

			// Visibility is reapplied on every SetContent, so buttons hidden for one clan reappear
			// when the player's own clan is shown again.
			if (_exitButton)
				_exitButton.gameObject.SetActive(!entity.HideButtons);
		}
	}
}
