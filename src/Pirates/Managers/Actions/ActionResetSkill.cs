/*
 * Opens the buy popup for the skill-reset item, filling it with localized texts and an optional
 * return path. When the popup reports completion, its callback resets skills through the card
 * manager and closes the current popup. The action itself completes right after opening the popup.
 */
using UnityEngine;
using Pirates.UI;
using Pirates.UI.Entity;

namespace Pirates.Managers.Actions
{
	public class ActionResetSkill : ActionBase
	{
		[Injection.Inject]
		protected IWindowsManager _windowsManager;

		[Injection.Inject]
		private LocalizationManager _localizationManager;

		[Injection.Inject]
		private CardManager _cardManager;

		private PathWindow _windowPath;

		public ActionResetSkill(PathWindow path = null) : base()
		{
			_windowPath = path;
		}

		public override bool Do()
		{

			var data = new Pirates.UI.Entity.BuyPopupEntity
			{
				TargetAction = global::Types.ItemActionType.ResetSkills,
				TitleText = _localizationManager.Get(UIText.SkillResetUp),
				DescriptionText = _localizationManager.Get(UIText.SkillReset),
				CountTitleText = _localizationManager.Get(UIText.Available),
				BuyButtonText = _localizationManager.Get(UIText.BuyAndUse),
				ApplyButtonText = _localizationManager.Get(UIText.Apply),
				ShowNotAvaible = true,
				ShowChange = true,
				NotAvaibleText = _localizationManager.Get("not_available"),
				ChangeText = _localizationManager.Get("change"),
				PathWindow = _windowPath,
				OnComplete = () =>
				{
					// The card manager is null-checked; the popup is closed either way.
					if (_cardManager != null)
						_cardManager.ResetSkills();
					_windowsManager.Close(_windowsManager.CurrentPopup, false);
				}
			};

			// The return path travels inside the popup data rather than as an argument to Open.
			_windowsManager.Open(WindowId.BUY_POPUP, data);

			return true;
		}


	}
}
