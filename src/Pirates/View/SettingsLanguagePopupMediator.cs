/*
 * Language picker popup. Each time it shows, it lists every known language ordered by orderId and
 * marks the one saved in settings. It clears the list when it starts to hide, so the items are
 * rebuilt rather than duplicated on each opening. Picking an entry saves it through the settings
 * manager and closes the popup. The click handler stays subscribed from Mediate until UnMediate.
 */
using System.Linq;
using Injection;
using Net.Summary;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.View
{
	public class SettingsLanguagePopupMediator : LocalizedWindowMediator<SettingsLanguagePopupView>
	{
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.LANGUAGE_CLICK += OnLanguageItemClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.LANGUAGE_CLICK -= OnLanguageItemClick;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			string language = _settingsManager.CurrentSettings.language;
			foreach (Language item in from temp in _localizationManager.Languages
				orderby temp.orderId
				select temp)
			{
				// The current language is matched by its language string, not by reference.
				Target.Addlanguage(item, _spriteManager.GetSprite(item.icon), language == item.language);
			}
		}

		public override void HideStart()
		{
			base.HideStart();
			Target.ClearLanguages();
		}

		private void OnLanguageItemClick(Language value)
		{
			_settingsManager.ChangeLanguage(value.language);
			Close(false);
		}

		[Inject]
		private SettingsManager _settingsManager;

		[Inject]
		private global::Utilities.ISpriteManager _spriteManager;
	}
}
