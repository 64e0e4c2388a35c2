/*
 * Mediates the remove-island confirmation popup: the view's clear button runs the confirm callback
 * from the window data and then closes the popup.
 */
using Pirates.Managers;
using UnityEngine;
using Injection;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Remove island popup window mediator.
	/// </summary>
	public class RemoveIslandPopupWindowMediator : BaseWindowMediator<RemoveIslandPopupWindowView>
	{
		[Inject]
		private LocalizationManager _localizationManager;

		/// <summary>
		/// Language last applied; it starts null, so the first ShowEnd localizes, and later shows
		/// redo it only when the language has changed.
		/// </summary>
		private string _currentLanguage;

		private RemoveIslandWindowData _data;

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.Initialize();
			Target.CLEAR_CLICK += OnClearClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.CLEAR_CLICK -= OnClearClick;
		}

		public override void ShowEnd()
		{
			base.ShowEnd();
			_data = Data as RemoveIslandWindowData;
			if (_currentLanguage != _localizationManager.Language)
			{
				_currentLanguage = _localizationManager.Language;
				Localize();
			}
		}

		private void OnClearClick()
		{
			if (_data != null)
			{
				// ConfirmActionBack is a delegate property, so this invokes the stored callback;
				// the popup closes even without data.
				_data.ConfirmActionBack();
			}
			Close(false);
		}

		private void Localize()
		{
			Target.TitleLabel = _localizationManager.Get(UIText.RemoveLandscapeUp);
			Target.SetDescription(_localizationManager.Get(UIText.RemoveLandscape));
			Target.SetClearButtonText(_localizationManager.Get(UIText.CleanUp));
		}
	}
}
