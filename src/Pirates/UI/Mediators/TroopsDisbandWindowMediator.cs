/*
 * Drives the troop disband confirmation window. Mediate wires the confirm and discard buttons and
 * UnMediate removes the same listeners. On each ShowEnd the unit's name, icon and count are filled
 * from TroopsDisbandWindowData. The fixed texts are relocalized only when the language changed
 * since the last show.
 */
using UnityEngine;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Records;

namespace Pirates.UI.Mediators 
{
	public class TroopsDisbandWindowMediator : BaseWindowMediator<TroopsDisbandWindowView> 
	{
		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private UnitRecordMap _unitRecordMap;

		[Inject]
		private global::Utilities.ISpriteManager _spriteManager;

		private string _currentLanguage;

		private TroopsDisbandWindowData _data;

		public override void Mediate (object value) 
		{
			base.Mediate(value);

			Target.ApplyButton.onClick.AddListener (OnConfirmClick);
			Target.DiscardButton.onClick.AddListener (OnDiscardClick);
		}

		public override void UnMediate() 
		{
			base.UnMediate();

			Target.ApplyButton.onClick.RemoveListener (OnConfirmClick);
			Target.DiscardButton.onClick.RemoveListener (OnDiscardClick);
		}

		public override void ShowEnd ()
		{
			base.ShowEnd ();

			SetData ();

			// _currentLanguage starts null, so the first show always localizes; later shows skip
			// Localize unless the language changed.
			if (_currentLanguage != _localizationManager.Language) 
			{
				_currentLanguage = _localizationManager.Language;
			
				Localize ();
			}
		}

		private void SetData()
		{
			// When Data is not TroopsDisbandWindowData the cast gives null and the unit fields
			// keep whatever they showed before.
			_data = Data as TroopsDisbandWindowData;

			if (_data != null)
			{
				// The unit record is found by id and then narrowed to the level being removed;
				// that level supplies both the localization key for the name and the sprite info
				// for the icon.
				UnitRecord record = _unitRecordMap.GetById (_data.RemoveUnits.id);
				UnitLevelRecord level = record.GetLevelInfo (_data.RemoveUnits.level);

				AsyncSprite textureIcon = _spriteManager.GetSprite(level.prefabInfo);
			
				Target.SetUnitName(_localizationManager.Get(level.name));
				Target.SetUnitIcon(textureIcon);
				// A count of 5 is shown as "x5".
				Target.SetUnitCount("x" + _data.RemoveUnits.count);
			}
		}

		private void OnConfirmClick()
		{
			// The window is closed first and the caller's callback runs afterwards.
			Close (false);

			_data.ConfirmCallback ();
		}

		private void OnDiscardClick()
		{
			Close (false);
		}

		private void Localize()
		{
			Target.TitleLabel = _localizationManager.Get ("warning");

			Target.SetDescriptiontext (_localizationManager.Get ("troops_dissolve_question"));
			Target.SetDiscardButtonText (_localizationManager.Get (UIText.NO));
			Target.SetConfirmButtonText (_localizationManager.Get (UIText.Yes));
		}
	}
}
