/*
 * Connects the settings window view to the settings manager. Mediate subscribes one handler to
 * each view event and UnMediate removes the same set, so the two lists must be kept in step or
 * handlers will pile up or outlive the window. ShowStart copies the manager's current settings
 * onto the toggles each time the window is shown. Toggle handlers turn the view's float value into
 * a bool and pass it to the matching manager call. The language and push settings buttons open
 * other windows through the windows manager.
 */
using System;
using UI.Windows.ShopGems;
using System.Linq;
using Utilities;
using UnityEngine.UI;
using Pirates.Managers;
using Injection;

namespace Pirates.UI.Mediators
{
	public class SettingsWindowMediator : LocalizedWindowMediator<Views.SettingsWindowView>
	{

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.LANGUAGE_CLICK += OnLanguageChange;
			Target.ACCOUNT_CLICK += OnAccountChange;
			Target.BOOST_OVER_CHANGE += OnBoostNotificationChange;
			Target.TIPS_CHANGE += OnTipsNotificationChange;
			Target.ISLAND_EVENT_CHANGE += OnIslandNotificationChange;
			Target.MUSIC_SLIDER_CHANGE += OnMusicChange;
			Target.SOUND_SLIDER_CHANGE += OnSoundChange;

			Target.PUSH_SETTINGS_CLICK += OnPushSettingsClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.LANGUAGE_CLICK -= OnLanguageChange;
			Target.ACCOUNT_CLICK -= OnAccountChange;
			Target.BOOST_OVER_CHANGE -= OnBoostNotificationChange;
			Target.TIPS_CHANGE -= OnTipsNotificationChange;
			Target.ISLAND_EVENT_CHANGE -= OnIslandNotificationChange;
			Target.MUSIC_SLIDER_CHANGE -= OnMusicChange;
			Target.SOUND_SLIDER_CHANGE -= OnSoundChange;

			Target.PUSH_SETTINGS_CLICK -= OnPushSettingsClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			// Runs on every show, so toggles reflect CurrentSettings even if they were changed
			// elsewhere while the window was hidden.
			SetBaseParams(_settingsManager.CurrentSettings);
		}

		protected override void UpdateLocalizedValues ()
		{
			base.UpdateLocalizedValues ();
			// Finds the language whose code equals the stored setting; FirstOrDefault yields null
			// when none matches, and the button is then left as it was.
			global::Net.Summary.Language language = _localizationManager.Languages.FirstOrDefault(temp=>temp.language.Equals(_settingsManager.CurrentSettings.language));
			if(language != null)
			{
				Target.LanguageButton.SetLanguage (language,_spriteManager.GetSprite (language.icon));
			}
		}

		private void SetBaseParams(Pirates.Records.SettingsSummary settings)
		{
			// Maps each bool to 1 or 0, the two values the SettingsToggle.value setter treats as
			// on and off when choosing sprites.
			Target.MusicSlider.value = settings.music ? 1 : 0;
			Target.SoundSlider.value = settings.sounds ? 1 : 0;
			Target.IslandNotificationSlider.value = settings.islandEvent ? 1 : 0;
			Target.BoostEndNotificationSlider.value = settings.boostComplete ? 1 : 0;
			Target.GameTipsNotificationSlider.value = settings.gameTips ? 1 : 0;
		}

		#region Triggers

		private void OnSoundChange(float sliderValue)
		{
			// The cast truncates, so only a value of 1 up to just below 2 counts as on: 1 gives
			// true, while 0 or 0.7 both give false.
			_settingsManager.ChangeSound(((int)sliderValue) == 1);
		}

		private void OnMusicChange(float sliderValue)
		{
			_settingsManager.ChangeMusic(((int)sliderValue) == 1);
		}

		private void OnLanguageChange()
		{
			_windowsManager.Open(WindowId.SETTINGS_LANGUAGE_POPUP, null);
		}

		private void OnAccountChange()
		{
			MVC.Log.NotImplementedException();
		}

		private void OnIslandNotificationChange(float sliderValue)
		{
			_settingsManager.ChangeIslandNotificationEvent(((int)sliderValue) == 1);
		}

		private void OnBoostNotificationChange(float sliderValue)
		{
			_settingsManager.ChangeBoostNotificationEvent(((int)sliderValue) == 1);
		}

		private void OnTipsNotificationChange(float sliderValue)
		{
			_settingsManager.ChangeTipsNotificationEvent(((int)sliderValue) == 1);
		}

		private void OnPushSettingsClick()
		{
			// Uses the Open overload with a leading bool, unlike the language popup call above.
			_windowsManager.Open(true,Managers.WindowId.LOCAL_NOTIFICATION_SETTINGS, null);
		}
		#endregion

		/// <summary>
		/// The three manager fields are filled through the Inject attribute, not assigned anywhere
		/// in this class.
		/// </summary>
		[Inject]
		private Managers.SettingsManager _settingsManager;

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private Managers.IWindowsManager _windowsManager;
	}
}
