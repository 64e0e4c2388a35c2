/*
 * Unity view for the deposit info window. The mediator drives it through three calls: SetState
 * picks one named state of the state machine, SetContent copies a MapDepositBaseInfoEntity into
 * the labels, icons and material slots, and UpdateExtraction refreshes the progress line each
 * tick. Button clicks reach the mediator through eight events, each backed by a OneListener field.
 * OnEnable connects the buttons to those listeners and OnDisable disconnects them, so the events
 * can be subscribed even before the view is active.
 */
using Pirates.UI.Mediators;
namespace Pirates.UI.Views
{
	using System;
	using MVC;
	using Managers;
	using Mediators;
	using UnityEngine;
	using UnityEngine.UI;

	public class MapDepositBaseInfoWindowView : BaseWindowView
	{
		/// <summary>
		/// Each member maps to one state name in SetState. The mediator picks the NPC variants when
		/// the deposit has a parent NPC record, and the CANCEL variants when the player already
		/// marches to a free deposit.
		/// </summary>
		public enum States
		{
			DEPOSIT,
			NPC,
			DEPOSIT_ENEMY,
			NPC_ENEMY,
			DEPOSIT_MY,
			NPC_MY,
			DEPOSIT_CANCEL,
			NPC_CANCEL
		}

		[SerializeField]
		[Header("FAVOURITE")]
		private Button _favouriteButton;

		[SerializeField]
		private Image _isFavourite;

		[Header("INFO")]
		[SerializeField]
		private ImageOverride _icon;

		[SerializeField]
		private Button _infoButton;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private Text _coords;

		[SerializeField]
		private Text _level;

		[SerializeField]
		private Text _subTitle;

		/// <summary>
		/// Subtitle colours: green when the entity is marked Free, yellow otherwise.
		/// </summary>
		[SerializeField]
		private Color _subTitleColorGreen;

		[SerializeField]
		private Color _subTitleColorYellow;

		[Header("USER")]
		[SerializeField]
		private Text _userName;

		[SerializeField]
		private Text _clanNameTitle;

		[SerializeField]
		private Text _clanName;

		[SerializeField]
		private Text _powerTitle;

		[SerializeField]
		private Text _power;

		[SerializeField]
		private Image _userIcon;

		[SerializeField]
		private Button _userInfoButton;

		[SerializeField]
		private Button _userInfoIconButton;

		[Header("MATERIALS")]
		[SerializeField]
		private Text _materialsTitle;

		/// <summary>
		/// Fixed pool of material slots; SetContent fills them in order and hides the rest.
		/// </summary>
		[SerializeField]
		private ButtonIcon[] _materials;

		[SerializeField]
		[Header("EXTRACTION")]
		private Text _extractionTitle;

		[SerializeField]
		private Text _extractionPercent;

		[SerializeField]
		private Slider _extractionSlider;

		[SerializeField]
		private Text _extractionTime;

		[SerializeField]
		[Header("RESOURCES")]
		private Image _resourceIcon;

		[SerializeField]
		private Text _resourceName;

		[SerializeField]
		private Text _resourceValue;

		[Header("BUTTONS")]
		[SerializeField]
		private ButtonLabel _grabButton;
		[SerializeField]
		private ButtonLabel _attackButton;
		[SerializeField]
		private ShaderSwitcher _attackButtonShaderSwitcher;
		[SerializeField]
		private ButtonLabel _spyButton;
		[SerializeField]
		private ShaderSwitcher _spyButtonShaderSwitcher;
		[SerializeField]
		private ButtonLabel _cancelButton;
		[SerializeField]
		private ButtonLabel _cancelMarchButton;

		[Header("GAME OBJECTS")]
		[SerializeField]
		private GameObject _playerInfoGO;
		[SerializeField]
		private GameObject _resourceExtractionGO;
		[SerializeField]
		private GameObject _materialsGO;
		[SerializeField]
		private GameObject _resourceGO;
		[SerializeField]
		private GameObject _captureGO;
		[SerializeField]
		private GameObject _cancelCaptureGO;
		[SerializeField]
		private GameObject _attackGO;

		[Header("TOOLS")]
		[SerializeField]
		private MVC.Unity.StateMachines _stateMachines;
		[SerializeField]
		private ShaderSwitcherCollector _shaderSwitcherCollector;

		/// <summary>
		/// Each event stores its handlers in its own listener, the same object the matching button
		/// is wired to in OnEnable.
		/// </summary>
		private readonly OneListener _captureListener = new OneListener();
		public event Action CAPTURE
		{
			add { _captureListener.Add(value); }
			remove { _captureListener.Remove(value); }
		}

		private readonly OneListener _attackListener = new OneListener();
		public event Action ATTACK
		{
			add { _attackListener.Add(value); }
			remove { _attackListener.Remove(value); }
		}

		private readonly OneListener _cancelListener = new OneListener();
		public event Action CANCEL
		{
			add { _cancelListener.Add(value); }
			remove { _cancelListener.Remove(value); }
		}

		private readonly OneListener _spyListener = new OneListener();
		public event Action SPY
		{
			add { _spyListener.Add(value); }
			remove { _spyListener.Remove(value); }
		}

		private readonly OneListener _favouriteListener = new OneListener();
		public event Action FAVOURITE
		{
			add { _favouriteListener.Add(value); }
			remove { _favouriteListener.Remove(value); }
		}

		private readonly OneListener _infoListener = new OneListener();
		public event Action INFO
		{
			add { _infoListener.Add(value); }
			remove { _infoListener.Remove(value); }
		}

		private readonly OneListener _marchCancelListener = new OneListener();
		public event Action MARCH_CANCEL
		{
			add { _marchCancelListener.Add(value); }
			remove { _marchCancelListener.Remove(value); }
		}

		private readonly OneListener _userInfoListener = new OneListener();
		public event Action USER_INFO
		{
			add { _userInfoListener.Add(value); }
			remove { _userInfoListener.Remove(value); }
		}

		/// <summary>
		/// The favourite marker is simply the enabled flag of its image.
		/// </summary>
		public bool IsFavourite
		{
			get { return _isFavourite.enabled; }
			set { _isFavourite.enabled = value; }
		}
		public bool IsFavouriteAvailable
		{
			get { return _favouriteButton.gameObject.activeSelf; }
			set { _favouriteButton.gameObject.SetActive(value); }
		}

		/// <summary>
		/// Drives the info button's visibility, so the about window can be opened only for crystal
		/// deposits.
		/// </summary>
		public bool IsCrystalDeposit
		{
			get { return _infoButton.gameObject.activeSelf; }
			set { _infoButton.gameObject.SetActive(value); }
		}

		/// <summary>
		/// Write-only switch for the shader collector. The mediator sets it true only when the cell
		/// is on the player's server and attack is available.
		/// </summary>
		public bool IsUserServer
		{
			set
			{
				if (value)
				{
					_shaderSwitcherCollector.SetEnable();
				}
				else
				{
					_shaderSwitcherCollector.SetDisable();
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UIUtils.AddClickListener(_favouriteButton, _favouriteListener);
			UIUtils.AddClickListener(_grabButton, _captureListener);
			UIUtils.AddClickListener(_attackButton, _attackListener);
			UIUtils.AddClickListener(_cancelButton, _cancelListener);
			UIUtils.AddClickListener(_infoButton, _infoListener);
			UIUtils.AddClickListener(_cancelMarchButton, _marchCancelListener);
			UIUtils.AddClickListener(_spyButton, _spyListener);
			// Both the name button and the icon button feed the same listener, so either one
			// raises USER_INFO.
			UIUtils.AddClickListener(_userInfoButton, _userInfoListener);
			UIUtils.AddClickListener(_userInfoIconButton, _userInfoListener);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			UIUtils.RemoveClickListener(_favouriteButton, _favouriteListener);
			UIUtils.RemoveClickListener(_grabButton, _captureListener);
			UIUtils.RemoveClickListener(_attackButton, _attackListener);
			UIUtils.RemoveClickListener(_cancelButton, _cancelListener);
			UIUtils.RemoveClickListener(_infoButton, _infoListener);
			UIUtils.RemoveClickListener(_cancelMarchButton, _marchCancelListener);
			UIUtils.RemoveClickListener(_spyButton, _spyListener);
			UIUtils.RemoveClickListener(_userInfoButton, _userInfoListener);
			UIUtils.RemoveClickListener(_userInfoIconButton, _userInfoListener);
		}

		/// <summary>
		/// Any value outside the eight members matches no case and leaves the current state
		/// unchanged.
		/// </summary>
		public void SetState(States state)
		{
			switch (state)
			{
				case (States.DEPOSIT):
					_stateMachines.Apply("deposit");
					break;
				case (States.DEPOSIT_ENEMY):
					_stateMachines.Apply("deposit_enemy");
					break;
				case (States.DEPOSIT_MY):
					_stateMachines.Apply("deposit_my");
					break;
				case (States.NPC):
					_stateMachines.Apply("npc");
					break;
				case (States.NPC_ENEMY):
					_stateMachines.Apply("npc_enemy");
					break;
				case (States.NPC_MY):
					_stateMachines.Apply("npc_my");
					break;
				case (States.DEPOSIT_CANCEL):
					_stateMachines.Apply("deposit_cancel");
					break;
				case (States.NPC_CANCEL):
					_stateMachines.Apply("npc_cancel");
					break;
			}
		}

		public void SetContent(MapDepositBaseInfoEntity entity)
		{
			IsCrystalDeposit = entity.IsCrystalDeposit;
			TitleLabel = entity.Title;
			_icon.SetSprite(entity.Icon);
			_description.text = entity.Description;
			// A point (12, 34), for example, is shown as x:12, y:34.
			_coords.text = string.Format("x:{0}, y:{1}", entity.Coords.x, entity.Coords.y);
			_level.text = entity.Level;
			_subTitle.text = entity.SubTitle;
			_subTitle.color = entity.Free ? _subTitleColorGreen : _subTitleColorYellow;

			_userName.text = entity.UserName;
			_clanNameTitle.text = entity.UserClanTitle;
			_clanName.text = entity.UserClan;
			_powerTitle.text = entity.PowerTitle;
			_power.text = entity.Power;
			_userIcon.SetSprite(entity.UserIcon);

			_materialsTitle.text = entity.MaterialTitle;

			_grabButton.text = entity.GrabButton;
			_attackButton.text = entity.AttackButton;
			_spyButton.text = entity.SpyButton;
			_cancelButton.text = entity.CancelButton;
			_cancelMarchButton.text = entity.MarchCancelButton;

			_extractionTitle.text = entity.ExtractionTitle;

			// The attack and spy buttons are shaded per entity, separately from the collector
			// switch the mediator sets.
			_attackButtonShaderSwitcher.IsEnable = entity.AttackAvailable;
			_spyButtonShaderSwitcher.IsEnable = entity.AttackAvailable;

			// Slots and materials are paired up to the shorter length. With four slots and two
			// materials, slots 0 and 1 get sprites and are shown, slots 2 and 3 are hidden, and
			// any materials past the last slot are not displayed.
			int count = Math.Min(_materials.Length, entity.Materials.Length);
			int i = 0;
			for (; i < count; i++)
			{
				ButtonIcon mat = _materials[i];
				mat.sprite = entity.Materials[i];
				// SetActive is called only for slots that are currently hidden.
				if (!mat.gameObject.activeSelf)
				{
					mat.gameObject.SetActive(true);
				}
			}

			for (; i < _materials.Length; i++)
			{
				_materials[i].gameObject.SetActive(false);
			}

			_resourceIcon.SetSprite(entity.ResourceIcon);
			_resourceName.text = entity.ResourceName;
			_resourceValue.text = entity.ResourceCount;
		}

		/// <summary>
		/// The value goes to the label as given and the percent goes straight to the slider, so it
		/// must fall within the slider's configured range.
		/// </summary>
		public void UpdateExtraction(string value, float percent, string remainingTime)
		{
			_extractionPercent.text = value;
			_extractionSlider.value = percent;
			_extractionTime.text = remainingTime;
		}
	}
}
