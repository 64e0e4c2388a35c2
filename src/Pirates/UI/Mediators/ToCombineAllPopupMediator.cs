/*
 * Drives a two-choice combine popup. Mediate and UnMediate add and remove the same two view
 * handlers, so each Mediate should be paired with one UnMediate, or the handlers stack up.
 * ShowStart fills the title, description and both button labels from localization keys. Both
 * buttons lead to Combine, which reads the window data, queues one ActionCombine on the injected
 * action manager and closes the popup.
 */
using System;
using Common.Utilities;
using Injection;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
	public class ToCombineAllPopupMediator : BaseWindowMediator<ToCombineAllPopupView>
	{
		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private ServerRequest _serverRequest;

		[Inject]
		protected global::Managers.ActionManager _actionManager;

		public override void Mediate(object value)
		{
			base.Mediate(value);

			if (Target == null)
			{
				Logger.LogException (new System.NullReferenceException ());
				return;
			}

			Target.OnCombine += OnCombine;
			Target.OnCombineAll += OnCombineAll;
		}

		public override void UnMediate()
		{
			base.UnMediate();

			if (Target == null)
			{
				Logger.LogException (new System.NullReferenceException ());
				return;
			}

			Target.OnCombine -= OnCombine;
			Target.OnCombineAll -= OnCombineAll;
		}

		public override void ShowStart()
		{
			base.ShowStart();

			if (Target == null)
			{
				Logger.LogException (new System.NullReferenceException ());
				return;
			}

			Target.TitleLabel = _localizationManager.Get ("combine");
			Target.DescriptionText = _localizationManager.Get ("combine_all");
			Target.CombineButtonLabel = _localizationManager.Get ("to_combine");
			Target.CombineAllButtonLabel = _localizationManager.Get ("to_combine_all");
		}

		public override void HideStart()
		{
			base.HideStart();
		}

		private void OnCombine()
		{
			Combine();
		}

		private void OnCombineAll()
		{
			Combine(true);
		}

		/// <summary>
		/// Both buttons end here. The fourth ActionCombine argument is data.ComplectsCount for
		/// combine-all and 1 for plain combine, so with ComplectsCount 4, OnCombineAll sends 4 and
		/// OnCombine sends 1.
		/// </summary>
		private void Combine(bool withComplects = false)
		{
			var data = Data as ToCombineAllPopupWindowData;

			// If Data is missing or of another type, the method logs and returns before Close, so
			// the popup stays open and no action is queued.
			if (data == null)
			{
				Logger.LogException (new System.NullReferenceException ());
				return;
			}

			_actionManager.AddAction (new ActionCombine (data.Id, data.Level, 
				data.Count, withComplects ? data.ComplectsCount : 1));
			Close (false);
		}
	}
}
