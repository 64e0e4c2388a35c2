/*
 * Holds the settings window view and the on/off toggle it is built from. SettingsToggle pairs a
 * Button with a Scrollbar; its value lives in the scrollbar, and setting it also swaps the
 * background and handle sprites. SettingsWindowView hooks every toggle and button in OnEnable and
 * unhooks them in OnDisable. A toggle click flips its value between 0 and 1, then raises a float
 * event with the new value; the mediator subscribes to these events. Clicks on the language button
 * are passed on as a parameterless event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Pirates.View;

namespace Pirates.UI.Views
{
	public sealed class SettingsToggle : Core.BehaviourComponent
	{
		[SerializeField]
		private UnityEngine.UI.Button _button;

		[SerializeField]
		private Scrollbar _scrollbar;

		[SerializeField]
		private Sprite _swithcedOnSprite;

		[SerializeField]
		private Sprite _swithcedOffSprite;

		[SerializeField]
		private Sprite _swithcedOnSliderSprite;

		[SerializeField]
		private Sprite _swithcedOffSliderSprite;
		
		/// <summary>
		/// Exposes the button's own UnityEvent, so the window adds and removes listeners on it
		/// directly.
		/// </summary>
		public UnityEngine.UI.Button.ButtonClickedEvent onClick
		{
			get{return _button.onClick;}
		}

		public float value
		{
			get
			{
				// Read back from the scrollbar, so a user drag can leave a fraction such as 0.7
				// here.
				return _scrollbar.value;
			}
			set
			{
				// The cast truncates, so 1 picks the on sprites and 0 or any fraction below 1
				// picks the off sprites; this needs an Image on the toggle object and on the
				// scrollbar handle.
				GetComponent<Image>().sprite = ((int)value) == 1 ? _swithcedOnSprite : _swithcedOffSprite;
				_scrollbar.handleRect.GetComponent<Image>().sprite = ((int)value) == 1 ? _swithcedOnSliderSprite : _swithcedOffSliderSprite;
				_scrollbar.value = value;
			}
		}
	}

	public class SettingsWindowView : BaseWindowView,ILocalizeableView
	{		
		#region Properties

		public SettingsToggle SoundSlider
		{
			get{return _soundSlider;}
		}

		public SettingsToggle MusicSlider
		{
			get{return _musicSlider;}
		}

		public SettingsToggle IslandNotificationSlider
		{
			get{return _islandEventNotificationSlider;}
		}

		public SettingsToggle BoostEndNotificationSlider
		{
			get{return _boostEndNotificationSlider;}
		}

		public SettingsToggle GameTipsNotificationSlider
		{
			get{return _gameTipsNotificationSlider;}
		}

		public SettingsLanguageButtonView LanguageButton
		{
			get {return _languageButton;}
		}
		#endregion
		
		#region Methods
		
		protected override void OnEnable()
		{
			base.OnEnable();
			_soundSlider.onClick.AddListener(OnSoundSliderClick);
			_musicSlider.onClick.AddListener(OnMusicSliderClick);
			_languageButton.LANGUAGE_CLICK += OnLanguageToggle;
			// The account and push buttons call the listener's Invoke directly, with no handler in
			// between.
			_accountButton.onClick.AddListener(_onAccountButtonClick.Invoke);
			_islandEventNotificationSlider.onClick.AddListener(OnIslandEventClick);
			_boostEndNotificationSlider.onClick.AddListener(OnBoostEventClick);
			_gameTipsNotificationSlider.onClick.AddListener(OnTipsEventClick);
			_pushSettingsButton.onClick.AddListener (_onPushSettingsClick.Invoke);
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			_soundSlider.onClick.RemoveAllListeners();
			// Also clears the first Button found on the toggle or its children, which can be a
			// different button from the one behind onClick.
			_soundSlider.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			_musicSlider.onClick.RemoveAllListeners();
			_musicSlider.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			_languageButton.LANGUAGE_CLICK -= OnLanguageToggle;
			_accountButton.onClick.RemoveAllListeners();
			_islandEventNotificationSlider.onClick.RemoveAllListeners();
			_boostEndNotificationSlider.onClick.RemoveAllListeners();
			_gameTipsNotificationSlider.onClick.RemoveAllListeners();
			_pushSettingsButton.onClick.RemoveListener (_onPushSettingsClick.Invoke);
		}
		#endregion
		
		#region ILocalizeableView implementation
		
		public IEnumerable<ALocalizedField> LocalizedFields
		{
			get
			{
				// GetComponentsInChildren without an argument skips inactive objects, so fields
				// under disabled children are not localized.
				return GetComponentsInChildren<LocalizedField>();
			}
		}
		
		#endregion

		public event Action<float> SOUND_SLIDER_CHANGE
		{
			add { _onSoundSliderChange.Add (value); }
			remove { _onSoundSliderChange.Remove (value); }
		}

		public event Action<float> MUSIC_SLIDER_CHANGE
		{
			add { _onMusicSliderChange.Add (value); }
			remove { _onMusicSliderChange.Remove (value); }
		}

		public event Action LANGUAGE_CLICK
		{
			add { _onLanguageButtonClick.Add (value); }
			remove { _onLanguageButtonClick.Remove (value); }
		}
		
		public event Action ACCOUNT_CLICK
		{
			add { _onAccountButtonClick.Add (value); }
			remove { _onAccountButtonClick.Remove (value); }
		}

		public event Action<float> ISLAND_EVENT_CHANGE
		{
			add { _onIslandEventChange.Add (value); }
			remove { _onIslandEventChange.Remove (value); }
		}

		public event Action<float> BOOST_OVER_CHANGE
		{
			add { _onBoostOverChange.Add (value); }
			remove { _onBoostOverChange.Remove (value); }
		}

		public event Action<float> TIPS_CHANGE
		{
			add { _onTipsChange.Add (value); }
			remove { _onTipsChange.Remove (value); }
		}

		public event Action PUSH_SETTINGS_CLICK
		{
			add { _onPushSettingsClick.Add (value); }
			remove { _onPushSettingsClick.Remove (value); }
		}
		
		#region Mediator methods

		private void OnMusicSliderClick()
		{
			// 1 - value flips 1 to 0 and 0 to 1; a fraction like 0.3 becomes 0.7, which the setter
			// shows as off. The event then carries the value after the flip.
			MusicSlider.value = Math.Abs(1 - MusicSlider.value);
			_onMusicSliderChange.SafeInvoke (MusicSlider.value);
		}

		private void OnSoundSliderClick()
		{
			SoundSlider.value = Math.Abs(1 - SoundSlider.value);
			_onSoundSliderChange.SafeInvoke(SoundSlider.value);

		}

		private void OnLanguageToggle(global::Net.Summary.Language language)
		{
			// The chosen language is dropped; listeners only learn that the button was pressed.
			_onLanguageButtonClick.Invoke();
		}

		private void OnIslandEventClick()
		{
			IslandNotificationSlider.value = Math.Abs(1 - IslandNotificationSlider.value);
			_onIslandEventChange.SafeInvoke(IslandNotificationSlider.value);
		}

		private void OnBoostEventClick()
		{
			BoostEndNotificationSlider.value = Math.Abs(1 - BoostEndNotificationSlider.value);
			_onBoostOverChange.SafeInvoke(BoostEndNotificationSlider.value);
		}

		private void OnTipsEventClick()
		{
			GameTipsNotificationSlider.value = Math.Abs(1 - GameTipsNotificationSlider.value);
			_onTipsChange.SafeInvoke(GameTipsNotificationSlider.value);
		}
		#endregion
		
		#region Fields

		[SerializeField]
		private SettingsToggle _soundSlider;

		[SerializeField]
		private SettingsToggle _musicSlider;

		[SerializeField]
		private SettingsLanguageButtonView _languageButton;

		[SerializeField]
		private Button _accountButton;

		[SerializeField]
		private SettingsToggle _islandEventNotificationSlider;

		[SerializeField]
		private SettingsToggle _boostEndNotificationSlider;

		[SerializeField]
		private SettingsToggle _gameTipsNotificationSlider;

		[SerializeField]
		private Button _pushSettingsButton;

		/// <summary>
		/// These readonly listeners back the event accessors above; the click handlers raise them.
		/// </summary>
		private readonly OneListener<float> _onSoundSliderChange = new OneListener<float>();
		
		private readonly OneListener<float> _onMusicSliderChange = new OneListener<float>();

		private readonly OneListener _onLanguageButtonClick = new OneListener();
		
		private readonly OneListener _onAccountButtonClick = new OneListener();

		private readonly OneListener<float> _onIslandEventChange = new OneListener<float>();

		private readonly OneListener<float> _onBoostOverChange = new OneListener<float>();

		private readonly OneListener<float> _onTipsChange = new OneListener<float>();

		private readonly OneListener _onPushSettingsClick = new OneListener();
		#endregion
	}
}
