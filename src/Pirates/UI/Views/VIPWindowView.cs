/*
 * Fills a VIP status window from a VIPWindowEntity, showing the silver or the gold track depending
 * on _isGold compared with the content's vipType. SetContent does a full refresh of labels,
 * progress slider, level icons, bonus list and wrappers, while SetLevelContent refreshes only
 * progress, day texts and bonuses. UpdateEntities applies localized strings only once both
 * VipEntitys and the stored content are set; SetContent and UpdateLocalization both call it, so
 * they may run in either order. Button clicks and level-icon toggles reach subscribers through
 * OneListener fields exposed as the public events.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using Pirates.UI.Windows;
using Types;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
	public class VIPWindowView : BaseWindowView
	{
		[SerializeField] private Text _vipDescription;

		[Tooltip("Additional textField, to situation when all levels silver vip is done")] [SerializeField]
		private Text _vipDescriptionCentered;

		[SerializeField] private Text _addToDescription;
		[SerializeField] private Text _sliderText;
		[SerializeField] private Slider _slider;

		[SerializeField] private Button _levelUpButton;

		[SerializeField] private ShaderSwitcher _levelUpSwitcher;
		[SerializeField] private Text _increaseButtonTxt;

		[SerializeField] private GameObject _activateObject;
        [SerializeField] private Button _activateButton;
		[SerializeField] private Text _activateButtonLbl;

		[SerializeField] private GameObject _extendButtonObject;
		[SerializeField] private GameObject _extendTimeObject;
		[SerializeField] private Button _extendButton;
		[SerializeField] private Text _extendButtonLbl;
		[SerializeField] private Text _extendText;

		[SerializeField] private Button _goldStatusButton;
		[SerializeField] private Text _goldStatusButtonLbl;

		[SerializeField] private ToggleGroup _toogleGroup;

		[SerializeField] private GameObject _dailyWrapper;
		[SerializeField] private Text _currentDayText;
		[SerializeField] private Text _nextDayBonusText;

		[Space(10)] [SerializeField] private Transform _bonusListParenTransform;
		[SerializeField] private VIPBonusItem _bonusItemPrefab;
		[SerializeField] private VIPLevelItem _levelIcon;
		[SerializeField] private ToggleGroup _levelsWrapper;

		[SerializeField] private Text _currentSession;
		[SerializeField] private Text _nextEnterence;
		[SerializeField] private Text _enteranceMessage;

		[SerializeField] private GameObject _maxWrapper;
		[SerializeField] private Text _maxLbl;
		[SerializeField] private Text _bonusText;

		[SerializeField] private Text _currentLevel;
		[SerializeField] private Text _nextLevel;

		[SerializeField] private Text _activateGoldText;
		[Space(10)] [SerializeField] private GameObject _activateGoldWrapper;

		[SerializeField] private Text _maxLevelLabel;

		[Space(10)] [SerializeField] private GameObject _levelPriceWrapper;
		[SerializeField] private Text _silverVipText;
		[SerializeField] private Text _goldActivationPrice;

		/// <summary>
		/// Chooses whether this window instance presents the gold or the silver track; it is
		/// compared against content.vipType throughout.
		/// </summary>
		[Space(10)] [SerializeField] private bool _isGold;

		/// <summary>
		/// Subscribers of the public events are kept here. Awake wires each button's onClick to the
		/// matching Invoke, so one click fires every subscriber.
		/// </summary>
		private readonly OneListener _levelUpListener = new OneListener();
		private readonly OneListener _activateListener = new OneListener();
		private readonly OneListener _goldStatusListener = new OneListener();
		private readonly OneListener _extendStatusListener = new OneListener();

		private readonly OneListener<int> _toggleSelectListener = new OneListener<int>();

		private VIPWindowEntity _content;
		/// <summary>
		/// Bonus views currently shown; SetBonuses returns them to the pool before building the
		/// next set.
		/// </summary>
		private List<VIPBonusItem> _bonuses = new List<VIPBonusItem>();
		/// <summary>
		/// SetLevels creates these lazily. The array length is fixed by the levelCount of the first
		/// content it receives, and later levels past that length are skipped.
		/// </summary>
		private VIPLevelItem[] _levelIcons;

		public event Action LEVEL_UP
		{
			add { _levelUpListener.Add(value); }
			remove { _levelUpListener.Remove(value); }
		}

		public event Action ACTIVATE
		{
			add { _activateListener.Add(value); }
			remove { _activateListener.Remove(value); }
		}

		public event Action GOLD_STATUS
		{
			add { _goldStatusListener.Add(value); }
			remove { _goldStatusListener.Remove(value); }
		}

		public event Action EXTEND_STATUS
		{
			add { _extendStatusListener.Add(value); }
			remove { _extendStatusListener.Remove(value); }
		}

		public event Action<int> TOGGLE_SELECT
		{
			add { _toggleSelectListener.Add(value); }
			remove { _toggleSelectListener.Remove(value); }
		}

		/// <summary>
		/// Write-only. UpdateEntities also writes _increaseButtonTxt, so a value set here is
		/// replaced the next time localized labels are refreshed.
		/// </summary>
		public string SetIncreaseButtonText
		{
			set
			{
				if (!_increaseButtonTxt)
					return;
				_increaseButtonTxt.text = value;
			}
		}

		public VipEntitys VipEntitys { get; set; }

		/// <summary>
		/// Buttons are optional in the prefab, hence each null check; OnDestroy removes the same
		/// Invoke delegates.
		/// </summary>
		private void Awake()
		{
			if (_levelUpButton)
				_levelUpButton.onClick.AddListener(_levelUpListener.Invoke);
			if (_activateButton)
				_activateButton.onClick.AddListener(_activateListener.Invoke);

			if (_goldStatusButton)
				_goldStatusButton.onClick.AddListener(_goldStatusListener.Invoke);

			if (_extendButton)
				_extendButton.onClick.AddListener(_extendStatusListener.Invoke);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (_levelUpButton)
				_levelUpButton.onClick.RemoveListener(_levelUpListener.Invoke);
			if (_activateButton)
				_activateButton.onClick.RemoveListener(_activateListener.Invoke);

			if (_goldStatusButton)
				_goldStatusButton.onClick.RemoveListener(_goldStatusListener.Invoke);

			if (_extendButton)
				_extendButton.onClick.RemoveListener(_extendStatusListener.Invoke);
		}

		/// <summary>
		/// Level icons exist only after SetContent has built them, so before that this does
		/// nothing.
		/// </summary>
		public void ActivateDefaultLevel()
		{
			if (_levelIcons.IsNullOrEmpty())
				return;
			if (_levelIcons[0] && _levelIcons[0].Toggle)
				_levelIcons[0].Toggle.isOn = true;
		}

		/// <summary>
		/// Only gold windows with a switcher assigned react; silver windows ignore the call.
		/// </summary>
		public void SwitchLevelUpButton(bool isDisable)
		{
			if (!_levelUpSwitcher || !_isGold)
				return;
			_levelUpSwitcher.Switch(isDisable);
		}

		/// <summary>
		/// Updates progress, day texts and bonuses but not level icons or localized labels.
		/// Progress counts as full once currrentPoints reaches maxPoints; e.g. 1500 of 1000 shows
		/// the max wrapper with the current level and hides the slider. The slider is shown only
		/// when progress is not full and the content's vipType matches this window.
		/// </summary>
		public void SetLevelContent(VIPWindowEntity content)
		{
			_content = content;

			var max = content.currrentPoints >= content.maxPoints;
			var correctVipType = (_isGold && content.vipType == VIPType.Gold) ||
			                     (!_isGold && content.vipType == VIPType.Silver);
			if (_maxWrapper)
				_maxWrapper.SetActive(max);

			if (_sliderText)
				_sliderText.enabled = !max;

			if (_slider)
				_slider.gameObject.SetActive(!max && correctVipType);


			if (_maxLevelLabel && max)
				_maxLevelLabel.text = content.currentLevel.ToString();

			if (!max)
			{
				float cur = content.currrentPoints;
				float max_ = content.maxPoints;
				// The "########0" format prints the points with no decimals and at least one
				// digit, e.g. 1234.6 becomes "1235" and 0 stays "0".
				if (_sliderText)
					_sliderText.text = string.Format("{0} \\ {1}", cur.ToString("########0"), max_.ToString("########0"));
				if (_slider)
					_slider.value = content.PercentPoints;
			}

			_currentDayText.text = content.currentDaySession;
			_nextDayBonusText.text = content.nextBonus;

			SetBonuses(content);
		}

		public void SetContent(VIPWindowEntity content)
		{
			_content = content;
			UpdateEntities();
			if (_activateButtonLbl)
				_activateButtonLbl.text = content.ActivateButtonLbl;
			if (_extendButtonLbl)
				_extendButtonLbl.text = content.ActivateButtonLbl;

			// A gold window showing silver content hides the slider. The points branch below sets
			// _sliderText.enabled again in both of its cases.
			var isSilverComplicatedForGoldVip = _isGold && content.vipType == VIPType.Silver;
			if (_slider)
				_slider.gameObject.SetActive(!isSilverComplicatedForGoldVip);
			if (_sliderText)
				_sliderText.enabled = !isSilverComplicatedForGoldVip;

			if (content.currrentPoints >= content.maxPoints)
			{
				_sliderText.enabled = false;
				if (_maxWrapper)
					_maxWrapper.SetActive(true);
				if (_slider)
					_slider.gameObject.SetActive(false);
				if (_maxLevelLabel)
					_maxLevelLabel.text = content.currentLevel.ToString();
			}
			else
			{
				if (_maxWrapper)
					_maxWrapper.SetActive(false);
				_sliderText.enabled = true;
				_sliderText.text = string.Format("{0} / {1}", content.currrentPoints, content.maxPoints);
				_slider.value =
					content.currrentPoints >= content.maxPoints ? 1.0f : content.PercentPoints;

				// When both min and max points are zero, the slider is forced to empty.
				if (content.minPoints == 0f && content.maxPoints == 0f)
					_slider.value = 0f;
			}

			// The entrance message stays hidden only for silver content below SilverMaxLevel. For
			// example, silver level 2 hides it, while gold content shows it.
			if (_enteranceMessage)
				_enteranceMessage.gameObject.SetActive(!(content.vipType == VIPType.Silver &&
				                                         content.currentLevel < content.SilverMaxLevel));

			_currentDayText.text = content.currentDaySession;
			_nextDayBonusText.text = content.nextBonus;

			SetLevels(content);
			SetBonuses(content);

			if (_currentLevel)
				_currentLevel.text = content.currentLevel.ToString();
			if (_nextLevel)
				_nextLevel.text = (content.currentLevel + 1).ToString();

			// The gold activation offer and the daily session block are driven by the same flag,
			// so exactly one of them is shown.
			if (_activateGoldWrapper)
				_activateGoldWrapper.SetActive(content.IsSilverCompleateAndGoldNotActivated);
			if (_dailyWrapper)
				_dailyWrapper.SetActive(!content.IsSilverCompleateAndGoldNotActivated);

			if (_levelPriceWrapper)
			{
				// The price block shows for any non-gold content; the gold status cost text is
				// filled whether or not it is visible.
				var isActive = content.vipType != VIPType.Gold;
				_levelPriceWrapper.SetActive(isActive);
				if (_goldActivationPrice)
					_goldActivationPrice.text = content.ToGoldStatusCost.ToString();
			}
		}

		/// <summary>
		/// Passing extend as true shows the extend button and remaining time and hides the activate
		/// block. With false, the time text keeps its last value.
		/// </summary>
		public void UpdateExtendTime(string time, bool extend)
		{
			_extendButtonObject.SetActive(extend);
			_extendTimeObject.SetActive(extend);
			_activateObject.SetActive(!extend);

			if (extend)
				_extendText.text = time;
		}

		public void UpdateLocalization(VipEntitys entitys)
		{
			VipEntitys = entitys;
			UpdateEntities();
		}

		/// <summary>
		/// Old views are reparented to the window root before pooling so they leave the list
		/// layout, then one view per content item is taken from the pool. If the pool yields
		/// nothing, the loop stops and later items stay unshown. Null or empty content leaves the
		/// list empty.
		/// </summary>
		private void SetBonuses(VIPWindowEntity content)
		{
			foreach (var o in _bonuses)
			{
				if (!o) continue;
				o.transform.SetParent(transform, false);
				o.PutInPool();
			}

			_bonuses.Clear();
			if (content == null || content.items.IsNullOrEmpty()) return;
			for (var i = 0; i < content.items.Count; i++)
			{
				var view = _bonusItemPrefab.GetInstance();
				if (!view) return;
				view.transform.SetParent(_bonusListParenTransform, false);
				_bonuses.Add(view);
				view.SetContent(content.items[i]);
			}
		}

		/// <summary>
		/// Each icon slot is instantiated once and reused, so TOGGLE_SELECT is subscribed only when
		/// the icon is created. With currentLevel 3, icons 1 to 3 are marked reached, icon 3 is
		/// current, and icons 1 and 2 get their transition view turned on.
		/// </summary>
		private void SetLevels(VIPWindowEntity content)
		{
			if (!content) return;
			for (var i = 0; i < content.levelCount; i++)
			{
				if (_levelIcons == null)
				{
					_levelIcons = new VIPLevelItem[content.levelCount];
				}


				if (i >= _levelIcons.Length)
					break;

				if (_levelIcons[i] == null)
				{
					var view = Instantiate(_levelIcon);
					if (!view) continue;
					view.gameObject.SetActive(true);
					view.transform.SetParent(_levelsWrapper.transform, false);
					view.TOGGLE_SELECT += ToggleHandler;
					_levelIcons[i] = view;
					if (view.Toggle)
						view.Toggle.group = _levelsWrapper;
				}

				_levelIcons[i].SetContent(i + 1, content.vipType, i < content.currentLevel,
					i == content.currentLevel - 1);

				_levelIcons[i].SetActiveVewTransition(i < content.currentLevel - 1);
			}
		}

		/// <summary>
		/// Returns until both localized strings and content are present. A gold window holding
		/// silver content shows the purchase description and the gold status cost. Silver content
		/// at the last level (currentLevel equal to levelCount) switches the increase button to the
		/// gold purchase text.
		/// </summary>
		private void UpdateEntities()
		{
			if (!VipEntitys || !_content)
				return;

			TitleLabel = !_isGold ? VipEntitys.Title : VipEntitys.VipGold;
			var isGoldToBuyStatus = _content.vipType == VIPType.Silver && _isGold;
			if (_vipDescription)
			{
				_vipDescription.text = isGoldToBuyStatus ? VipEntitys.VipDescriptionBuy : VipEntitys.VipDescription;

				if (_vipDescriptionCentered)
					_vipDescriptionCentered.text = _vipDescription.text;
			}

			if (_addToDescription)
			{
				_addToDescription.gameObject.SetActive(isGoldToBuyStatus);
				_addToDescription.text = _content.ToGoldStatusCost.ToString();
			}

			var isMaxLevel = _content.vipType == VIPType.Silver && _content.currentLevel == _content.levelCount;
			if (_increaseButtonTxt)
				_increaseButtonTxt.text = isMaxLevel ? VipEntitys.VipGoldBuy : VipEntitys.VipLevelUp;

			if (_goldStatusButtonLbl)
				_goldStatusButtonLbl.text = VipEntitys.VipGold;
			if (_currentSession)
				_currentSession.text = VipEntitys.VipSessionCurrent;

			if (_nextEnterence)
				_nextEnterence.text = VipEntitys.VipSessionNextEnter;

			if (_enteranceMessage)
				_enteranceMessage.text = VipEntitys.VipSessionActivate;

			if (_bonusText)
				_bonusText.text = VipEntitys.VipActiveBns;

			if (_maxLbl)
				_maxLbl.text = VipEntitys.Max;

			if (_activateGoldText)
				_activateGoldText.text = VipEntitys.ActivateGoldVip;

			if (_silverVipText)
				_silverVipText.text = VipEntitys.SilverVipLevel;
		}

		/// <summary>
		/// Relays the level number chosen on an icon to TOGGLE_SELECT subscribers.
		/// </summary>
		private void ToggleHandler(int level)
		{
			_toggleSelectListener.Invoke(level);
		}
	}
}
