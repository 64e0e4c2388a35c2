/*
 * Top HUD panel. It turns button clicks into events backed by OneListener objects, and its
 * write-only properties push text, slider values, icons and visibility into serialized widgets,
 * most of them optional. OnEnable binds each button to its listener and OnDisable unbinds them.
 * OnDestroy clears the subscribers of the listeners it names and hides the guide. A training hint
 * grows and shrinks through DOTween acting on the private Current property, which is the hint
 * container's x scale. AnimateGuide restarts this animation and HideGuide stops it.
 */
namespace Pirates.UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using DG.Tweening.Core;
	using DG.Tweening.Plugins.Options;
	using global::Utilities.ExtensionsMethods;

	public class BaseHudTopView : MonoBehaviour
{
		[Header("Training"), SerializeField] 
		private Button _trainingButton;
		[SerializeField] 
		private GameObject _trainingBubble;
		[SerializeField] 
		private UnityEngine.UI.Text _trainingBubbleCount;
		[SerializeField] 
		private UnityEngine.UI.Text _trainingHint;
		[SerializeField] 
		private Transform _trainingHintContainer;
		
		[Header("Buttons"), SerializeField] 
		private Button _testBattleButton;
		[SerializeField] 
		private Button _heroButton;
		[SerializeField] 
		private Button _faqButton;
		[SerializeField] 
		private Button _achievementButton;
		[SerializeField] 
		private Button _vipButton;
		[SerializeField] 
		private Button _gameCenterButton;
		/// <summary>
		/// SetActiveVipTimer shows index 0 only when the timer is on, and every other index only
		/// when it is off.
		/// </summary>
		[Tooltip("0-active,1-disabled"), SerializeField]
		private GameObject[] _vipIcons;
		[SerializeField]
		private Button _topButton;
		[SerializeField]
		private Button _taskButton;
		[SerializeField]
		private Button _boostListButton;
		[SerializeField]
		private UnityEngine.UI.Text _boostTimer;
		[SerializeField]
		private ImageOverride _boostIcon;
		[SerializeField]
		private Button _shopGemsButton;
		[SerializeField]
		private Button _competitionButton;
		[SerializeField]
		private Button _actionButton;
		[SerializeField]
		private Image _heroIcon;
		[SerializeField]
		private UnityEngine.UI.Text _energyText;
		[SerializeField]
		private Slider _energySlider;
		[SerializeField]
		private UnityEngine.UI.Text _heroLevel;
		[SerializeField]
		private UnityEngine.UI.Text _expPoints;
		[SerializeField]
		private Slider _heroExpSlider;
		[SerializeField]
		private UnityEngine.UI.Text _vipTimer;
		[SerializeField]
		private GameObject _vipTimerWrapper;
		[SerializeField]
		private UnityEngine.UI.Text _topTitle;
		[SerializeField]
		private UnityEngine.UI.Text _powerPoints;
		[SerializeField]
		private UnityEngine.UI.Text _boostsTitle;
		[SerializeField]
		private UnityEngine.UI.Text _bankTitle;
		[SerializeField]
		private UnityEngine.UI.Text _questTimer;
		[SerializeField]
		private UnityEngine.UI.Text _stockTimer;
		[SerializeField]
		private UnityEngine.UI.Text _competitionTimer;
		[SerializeField]
		private UnityEngine.UI.Text _actionTimer;
		[SerializeField]
		private GameObject _bonusBuilderWarpper;
		[SerializeField]
		private UnityEngine.UI.Text _bonusBuilderTimer;
		
		[SerializeField]
		private Button _fightsButton;
		
		/// <summary>
		/// Only AnimateGuide reads this flag. OnEnable calls AnimateGuide, so set the flag before
		/// the view is enabled, or call AnimateGuide again afterwards, for the hint to animate.
		/// </summary>
		public bool HasGuide = false;
		
		[SerializeField, Space(10)]
		private Button _newsButton;
		[SerializeField]
		private Text _unreadNewsText;
		[SerializeField]
		private ButtonLabel _enemyMarchesButton;
		
		[SerializeField]
		private ButtonIcon _dailyGiftButton;
		
		
		[SerializeField] 
		private NotificationBubbleComponentView _unreadNewsBubbleView;
		
		[SerializeField] 
		private NotificationBubbleComponentView _notStartedQuestBubbleView;
		
		[SerializeField] 
		private NotificationBubbleComponentView _pickRewardQuestBubbleView;
		
		[SerializeField] 
		private NotificationBubbleComponentView _boostBubbleView;
		
		[SerializeField]
		private NotificationBubbleComponentView _enemyMarchesBubbleView;
		
		[SerializeField]
		private NotificationBubbleComponentView _activeFightsBubbleView;

		/// <summary>
		/// One listener per button. The events below add and remove handlers on these objects
		/// directly, whether or not OnEnable has bound the buttons yet.
		/// </summary>
		private readonly OneListener _heroListener = new OneListener();
		private readonly OneListener _faqListener = new OneListener();
		private readonly OneListener _achievementListener = new OneListener();
		private readonly OneListener _vipWindowsListener = new OneListener();
		private readonly OneListener _topWindowsListener = new OneListener();
		private readonly OneListener _taskWindowsListener = new OneListener();
		private readonly OneListener _boostListWindowsListener = new OneListener();
		private readonly OneListener _shopGemsListener = new OneListener();
		private readonly OneListener _trainingListener = new OneListener();
		private readonly OneListener _competitionListener = new OneListener();
		private readonly OneListener _actionListener = new OneListener();
		private readonly OneListener _fightsListener = new OneListener();
		private readonly OneListener _testBattleListener = new OneListener();
		private readonly OneListener _onNewsListener = new OneListener();
		private readonly OneListener _enemyMarchesListener = new OneListener();
		private readonly OneListener _dailyGiftListener = new OneListener();
		private readonly OneListener _gameCenterListener = new OneListener();
		
		/// <summary>
		/// Each event forwards its handler to the matching listener, so handlers can subscribe
		/// before the view is ever enabled.
		/// </summary>
		public event Action HERO
		{
			add { _heroListener.Add(value); }
			remove { _heroListener.Remove(value); }
		}

		public event Action FAQ
		{
			add { _faqListener.Add(value); }
			remove { _faqListener.Remove(value); }
		}

		public event Action ACHIEVEMENT
		{
			add { _achievementListener.Add(value); }
			remove { _achievementListener.Remove(value); }
		}

		public event Action VIP
		{
			add { _vipWindowsListener.Add(value); }
			remove { _vipWindowsListener.Remove(value); }
		}

		public event Action TOP
		{
			add { _topWindowsListener.Add(value); }
			remove { _topWindowsListener.Remove(value); }
		}
		
		public event Action TASK
		{
			add { _taskWindowsListener.Add(value); }
			remove { _taskWindowsListener.Remove(value); }
		}

		public event Action BOOSTLIST
		{
			add { _boostListWindowsListener.Add(value); }
			remove { _boostListWindowsListener.Remove(value); }
		}

		public event Action SHOP_GEMS
		{
			add { _shopGemsListener.Add(value); }
			remove { _shopGemsListener.Remove(value); }
		}

		public event Action TRAINING
		{
			add { _trainingListener.Add(value); }
			remove { _trainingListener.Remove(value); }
		}

		public event Action COMPETITION
		{
			add { _competitionListener.Add(value); }
			remove { _competitionListener.Remove(value); }
		}

		public event Action ACTION
		{
			add { _actionListener.Add(value); }
			remove { _actionListener.Remove(value); }
		}

		public event Action FIGHTS
		{
			add { _fightsListener.Add(value); }
			remove { _fightsListener.Remove(value); }
		}

		public event Action TEST_BATTLE
		{
			add { _testBattleListener.Add(value); }
			remove { _testBattleListener.Remove(value); }
		}

		public event Action ON_NEWS
		{
			add { _onNewsListener.Add(value); }
			remove { _onNewsListener.Remove(value); }
		}

		public event Action ENEMY_MARCHES
		{
			add { _enemyMarchesListener.Add(value); }
			remove { _enemyMarchesListener.Remove(value); }
		}

		public event Action DAILY_GIFT
		{
			add { _dailyGiftListener.Add(value); }
			remove { _dailyGiftListener.Remove(value); }
		}
		
		public event Action GAME_CENTER
		{
			add { _gameCenterListener.Add(value); }
			remove { _gameCenterListener.Remove(value); }
		}
		
		/// <summary>
		/// Bubble views are handed out so that callers set counts, visibility and colour
		/// themselves.
		/// </summary>
		public NotificationBubbleComponentView UnreadNewsBubbleView
		{
			get { return _unreadNewsBubbleView; }
		}

		public NotificationBubbleComponentView NotStartedQuestBubbleView
		{
			get { return _notStartedQuestBubbleView; }
		}

		public NotificationBubbleComponentView PickRewardQuestBubbleView
		{
			get { return _pickRewardQuestBubbleView; }
		}

		public NotificationBubbleComponentView BoostBubbleView
		{
			get { return _boostBubbleView; }
		}

		public NotificationBubbleComponentView EnemyMarchesBubbleView
		{
			get { return _enemyMarchesBubbleView; }
		}
		
		public NotificationBubbleComponentView ActiveFightsBubbleView
		{
			get { return _activeFightsBubbleView; }
		}

		/// <summary>
		/// These buttons are exposed as they are, for callers that need the button itself rather
		/// than a click event.
		/// </summary>
		public Button TaskButton
		{
			get { return _taskButton; }
		}

		public Button TrainingButton
		{
			get { return _trainingButton; }
		}

		#region timers
		
		/// <summary>
		/// Each setter below writes only when its label is assigned; with no label the value is
		/// dropped silently.
		/// </summary>
		public string CompetitionTimer
		{
			set
			{
				if (_competitionTimer)
				{
					_competitionTimer.text = value;
				}
			}
		}

		public string ActionTimer
		{
			set
			{
				if (_actionTimer)
				{
					_actionTimer.text = value;
				}
			}
		}

		public string StockTimer
		{
			set
			{
				if (_stockTimer)
				{
					_stockTimer.text = value;
				}
			}
}

		public string QuestTimer
		{
			set
			{
				if (_questTimer)
				{
					_questTimer.text = value;
				}
			}
		}

		#endregion

		#region BOOST

		/// <summary>
		/// Boost titles follow the same null-checked pattern. BoostTimerText returns the label
		/// itself for callers that need more than setting text.
		/// </summary>
		public string BankTitle
		{
			set
			{
				if (_bankTitle)
				{
					_bankTitle.text = value;
				}
			}
		}
		
		public string BoostsTitle
		{
			set
			{
				if (_boostsTitle)
				{
					_boostsTitle.text = value;
				}
			}
		}

		public UnityEngine.UI.Text BoostTimerText
		{
			get { return _boostTimer; }
		}

		public string BoostTimer
		{
			set
			{
				if (_boostTimer)
				{
					_boostTimer.text = value;
				}
			}
		}

		/// <summary>
		/// The sprite is applied through AsyncImageUtils, and only when the ImageOverride is
		/// assigned.
		/// </summary>
		public AsyncSprite BoostIcon
		{
			set
			{
				if (_boostIcon)
				{
					AsyncImageUtils.SetSprite(_boostIcon, value);
				}
			}
		}
		
		#endregion

		public string PowerPoints
		{
			set
			{
				if (_powerPoints)
				{
					_powerPoints.text = value;
				}
			}
		}

		public string TopTitle
		{
			set
			{
				if (_topTitle)
				{
					_topTitle.text = value;
				}
			}
		}

		#region VIP

		/// <summary>
		/// For true, the wrapper is shown, icon 0 is activated and icons 1 and up are deactivated;
		/// false does the reverse. Null or empty icon arrays and null entries are skipped.
		/// </summary>
		public bool SetActiveVipTimer
		{
			set
			{
				if (_vipTimerWrapper)
				{
					_vipTimerWrapper.SetActive(value);
				}
				
				if (!_vipIcons.IsNullOrEmpty())
				{
					for (var i = 0; i < _vipIcons.Length; i++)
					{
						if (_vipIcons[i] == null) continue;
						_vipIcons[i].SetActive((i == 0) == value);
					}
				}
			}
		}

		public string VipFormatedTimer
		{
			set
			{
				if (_vipTimer)
				{
					_vipTimer.text = value;
				}
			}
		}
		
		#endregion

		#region Hero Stats

		/// <summary>
		/// Passed straight to the slider, which clamps it to the slider's own min and max, so the
		/// caller supplies a value in that range.
		/// </summary>
		public float HeroExpProgress
		{
			set
			{
				if (_heroExpSlider)
				{
					_heroExpSlider.value = value;
				}
			}
		}

		public string ExpPoints
		{
			set
			{
				if (_expPoints)
				{
					_expPoints.text = value;
				}
			}
		}

		public string HeroLevel
		{
			set
			{
				if (_heroLevel)
				{
					_heroLevel.text = value;
				}
			}
		}

		public float EnergyProgress
		{
			set
			{
				if (_energySlider)
				{
					_energySlider.value = value;
				}
			}
}

		public string Energy
		{
			set
			{
				if (_energyText)
				{
					_energyText.text = value;
				}
			}
		}
		
		#endregion

		#region Bonus builder
		
		/// <summary>
		/// Writes the timer text whether or not BuilderTimerVisible has hidden its wrapper.
		/// </summary>
		public string BuilderLifeTime
		{
			set
			{
				if (_bonusBuilderTimer)
				{
					_bonusBuilderTimer.text = value;
				}
			}
		}
		
		public bool BuilderTimerVisible
		{
			set
			{
				if (_bonusBuilderWarpper)
				{
					_bonusBuilderWarpper.SetActive(value);
				}
			}
		}

		#endregion
		
		/// <summary>
		/// Applied through AsyncImageUtils only when the hero image is assigned.
		/// </summary>
		public AsyncSprite HeroIcon
		{
			set
			{
				if (_heroIcon)
				{
					AsyncImageUtils.SetSprite(_heroIcon, value);
				}
			}
		}

		/// <summary>
		/// Needs _fightsButton to be assigned. The getter reports the button's own active flag, not
		/// whether it is visible in the hierarchy.
		/// </summary>
		public bool Fights
		{
			set { _fightsButton.gameObject.SetActive(value); }
			get { return _fightsButton.gameObject.activeSelf; }
		}

		public bool EnableDailyGifts
		{
			set { _dailyGiftButton.gameObject.SetActive(value); }
		}
		
		/// <summary>
		/// Null hides the button. A value shows it, sets its label and sets the enemy marches
		/// bubble count, so that bubble must be assigned whenever a value is given.
		/// </summary>
		public ButtonWithNotificationData EnemyMarchesTime
		{
			set
			{
				if (null == _enemyMarchesButton)
				{
					return;
				}
				
				_enemyMarchesButton.gameObject.SetActive(null != value);
				
				if (null != value)
				{
					_enemyMarchesButton.text = value.Label;
					_enemyMarchesBubbleView.SetValue = value.NotificationValue;
				}
			}
		}

		/// <summary>
		/// The bubble is shown only for a positive count, but the count text is written for zero
		/// and negative values as well.
		/// </summary>
		public int TrainingCount
		{
			set
			{
				if (_trainingBubble)
				{
					_trainingBubble.SetActive(value > 0);
				}

				if (_trainingBubbleCount)
				{
					_trainingBubbleCount.text = value.ToString();
				}
			}
		}

		public string TrainingHintText
		{
			set
			{
				if (_trainingHint)
				{
					_trainingHint.text = value;
				}
			}
		}

		/// <summary>
		/// Binds every button each time the object is enabled, then restarts the guide animation.
		/// The game center button is forced active before it is bound.
		/// </summary>
		private void OnEnable()
		{
			UIUtils.AddClickListener(_heroButton, _heroListener);
			UIUtils.AddClickListener(_faqButton, _faqListener);
			UIUtils.AddClickListener(_achievementButton, _achievementListener);
			UIUtils.AddClickListener(_vipButton, _vipWindowsListener);
			UIUtils.AddClickListener(_topButton, _topWindowsListener);
			UIUtils.AddClickListener(_taskButton, _taskWindowsListener);
			UIUtils.AddClickListener(_boostListButton, _boostListWindowsListener);
			UIUtils.AddClickListener(_shopGemsButton, _shopGemsListener);
			UIUtils.AddClickListener(_trainingButton, _trainingListener);
			UIUtils.AddClickListener(_competitionButton, _competitionListener);
			UIUtils.AddClickListener(_actionButton, _actionListener);
			UIUtils.AddClickListener(_testBattleButton, _testBattleListener);
			UIUtils.AddClickListener(_fightsButton, _fightsListener);
			UIUtils.AddClickListener(_newsButton, _onNewsListener);
			UIUtils.AddClickListener(_enemyMarchesButton, _enemyMarchesListener);
			UIUtils.AddClickListener(_dailyGiftButton, _dailyGiftListener);
			
			AnimateGuide();
			
			_gameCenterButton.gameObject.SetActive(true);
			UIUtils.AddClickListener(_gameCenterButton, _gameCenterListener);
		}

		/// <summary>
		/// Unbinds the same buttons OnEnable binds, including the game center button.
		/// </summary>
		private void OnDisable()
		{
			UIUtils.RemoveClickListener(_heroButton, _heroListener);
			UIUtils.RemoveClickListener(_faqButton, _faqListener);
			UIUtils.RemoveClickListener(_achievementButton, _achievementListener);
			UIUtils.RemoveClickListener(_vipButton, _vipWindowsListener);
			UIUtils.RemoveClickListener(_topButton, _topWindowsListener);
			UIUtils.RemoveClickListener(_taskButton, _taskWindowsListener);
			UIUtils.RemoveClickListener(_boostListButton, _boostListWindowsListener);
			UIUtils.RemoveClickListener(_shopGemsButton, _shopGemsListener);
			UIUtils.RemoveClickListener(_trainingButton, _trainingListener);
			UIUtils.RemoveClickListener(_competitionButton, _competitionListener);
			UIUtils.RemoveClickListener(_actionButton, _actionListener);
			UIUtils.RemoveClickListener(_testBattleButton, _testBattleListener);
			UIUtils.RemoveClickListener(_fightsButton, _fightsListener);
			UIUtils.RemoveClickListener(_newsButton, _onNewsListener);
			UIUtils.RemoveClickListener(_enemyMarchesButton, _enemyMarchesListener);
			UIUtils.RemoveClickListener(_dailyGiftButton, _dailyGiftListener);
			UIUtils.RemoveClickListener(_gameCenterButton, _gameCenterListener);
		}

		/// <summary>
		/// Clears handlers from the listeners named here, then kills any guide tween and hides the
		/// hint container.
		/// </summary>
		private void OnDestroy()
		{
			_heroListener.RemoveAll();
			_faqListener.RemoveAll();
			_achievementListener.RemoveAll();
			_vipWindowsListener.RemoveAll();
			_topWindowsListener.RemoveAll();
			_taskWindowsListener.RemoveAll();
			_boostListWindowsListener.RemoveAll();
			_shopGemsListener.RemoveAll();
			_trainingListener.RemoveAll();
			_competitionListener.RemoveAll();
			_testBattleListener.RemoveAll();
			_fightsListener.RemoveAll();
			_enemyMarchesListener.RemoveAll();
			
			HideGuide();
		}
		
		/// <summary>
		/// The guide tween now running. AnimateGuide and HideGuide kill it first, so only one stage
		/// runs at a time.
		/// </summary>
		private TweenerCore<float, float, FloatOptions> _tweener;

		/// <summary>
		/// Kills any running tween and resets the hint's x scale to 0. Then, only if HasGuide is
		/// set, it shows the container and grows its x scale to 1 over 1s after a 3s delay with
		/// OutBack easing. Once that finishes, it shrinks the scale to 0 over 0.25s after a 15s
		/// delay. The container stays active at scale 0 afterwards.
		/// </summary>
		public void AnimateGuide()
		{
			if (_tweener != null)
			{
				_tweener.Kill();
				_tweener = null;
			}
			Current = 0;
			
			if (!HasGuide) return;

			if (_trainingHintContainer)
			{
				_trainingHintContainer.gameObject.SetActive(true);
			}

			// Each stage is stored in _tweener, so Kill always reaches the latest stage, including
			// the shrink.
			var createTween = new Action<float, float, float>((delay, scale, time) =>
			{
				_tweener = DOTween.To(() => Current, value => Current = value, scale, time)
					.SetEase(Ease.OutBack)
					.SetDelay(delay);
			});
			
			createTween(3f, 1f, 1f);
			
			// Only the grow tween has a completion step. The shrink tween has none, so each
			// AnimateGuide call shows the hint once.
			_tweener.OnComplete(() =>
			{
				createTween(15f, 0f, 0.25f);
			});
		}
		
		public void HideGuide()
		{
			if (_tweener != null)
			{
				_tweener.Kill();
				_tweener = null;
			}
			Current = 0;

			if (_trainingHintContainer)
			{
				_trainingHintContainer.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// With r = ratio - 1, returns r² · (2.70158·r + 1.70158) + 1, where overshootA is
		/// overshoot + 1. Ratio 0 gives 0 and ratio 1 gives 1. Ratio 0.8 gives about 1.046, briefly
		/// above 1 before settling.
		/// </summary>
		private static float EaseOutBack(float ratio)
		{
			const float overshoot = 1.70158f;
			const float overshootA = 2.70158f;
			var ratioSub = ratio - 1f;
			return Mathf.Pow(ratioSub, 2f) * (overshootA * ratioSub + overshoot) + 1f;
		}

		/// <summary>
		/// Tween target that reads and writes only localScale.x of the hint container, leaving y
		/// and z alone. Without a container, reads return 0 and writes are ignored.
		/// </summary>
		private float Current
		{
			get { return _trainingHintContainer ? _trainingHintContainer.localScale.x : 0f; }
			set
			{
				if (!_trainingHintContainer) return;
				// localScale is a struct, so the copy is changed and then assigned back.
				var scale = _trainingHintContainer.localScale;
				scale.x = value;
				_trainingHintContainer.localScale = scale;
			}
		}
	}
}
