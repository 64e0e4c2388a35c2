/*
 * Fills the parameters section of the building info window with one progress bar or text row per
 * id listed on the building record. A factory, injected and initialized in Mediate, maps each id,
 * building type and current game state to a child mediator. Each child that is created gets a new
 * row view, is given the building, and is kept in a list for later teardown. The owner must inject
 * this object before Mediate. It must also call UnmediateProgressBars and UnmediateText before the
 * next SetData, because SetData only clears the view and does not release old children.
 */
using Injection;
using MVC;
using Pirates.Records;
using Pirates.UI.Views;
using System.Collections.Generic;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class InfoBuildingParametersContainerMediator
	{
		[Inject] private IInject _inject;
		[Inject] private IStateDispatcher _stateDispatcher;
		[Inject] private LocalizationManager _localizationManager;
		
		private InfoUpgradeParametersContainerView _view;

		private InfoBuildingProgressBarsMediatorFactory _progressBarsMediatorFactory = new InfoBuildingProgressBarsMediatorFactory();
		private List<InfoBuildingProgressBarBaseMediator> _mediatorCollection = new List<InfoBuildingProgressBarBaseMediator>();
		private List<InfoBuildingTextMediatorBase> _textCollection = new List<InfoBuildingTextMediatorBase>();
		private BuildingRecord _currentBuilding;
		
		public InfoBuildingParametersContainerMediator() {}

		public void Mediate(InfoUpgradeParametersContainerView view)
		{
			_view = view;
			_inject.Inject(_progressBarsMediatorFactory);
			_progressBarsMediatorFactory.Initialize();
		}

		public void Unmediate()
		{
			UnmediateText();
			UnmediateProgressBars();

			_view = null;
		}

		public void SetData(BuildingRecord currentBuilding)
		{
			// The record is stored even when it is null or no view is mediated; in that case
			// nothing is drawn.
			_currentBuilding = currentBuilding;
			if (_view == null || currentBuilding == null)
			{
				return;
			}
			
			_view.Clear();

			AddProgressBars(currentBuilding.InfoProgress);
			AddText(currentBuilding.InfoText);
		}

		private void AddProgressBars(string[] ids)
		{
			// Ids the factory returns no mediator for, and rows the view fails to add, are skipped
			// without error.
			foreach (var id in ids)
			{
				// The dispatcher's current state is read again for every id.
				var progressBarMediator = _progressBarsMediatorFactory.GetProgressBarMediator(id, _currentBuilding.type, _stateDispatcher.Current.Value);
				if (progressBarMediator != null)
				{
					var progressBarView = _view.AddProgressBar();
					if (progressBarView != null)
					{
						progressBarMediator.Mediate(progressBarView);
						progressBarMediator.SetBuilding(_currentBuilding);
						_mediatorCollection.Add(progressBarMediator);
					}
				}
			}
		}
		
		private void AddText(string[] ids)
		{
			foreach (var id in ids)
			{
				var progressBarMediator = _progressBarsMediatorFactory.GetTextMediator(id, _currentBuilding.type, _stateDispatcher.Current.Value);
				if (progressBarMediator != null)
				{
					var progressBarView = _view.Addtext();
					if (progressBarView != null)
					{
						progressBarMediator.Mediate(progressBarView);
						progressBarMediator.SetBuilding(_currentBuilding);
						_textCollection.Add(progressBarMediator);
					}
				}
			}
		}

		public void UnmediateProgressBars()
		{
			foreach (var mediatorItem in _mediatorCollection)
			{
				// Children are unmediated before the list is emptied, so the next SetData starts
				// with no earlier mediators.
				mediatorItem.Unmediate();
			}
			_mediatorCollection.Clear();
		}
		
		public void UnmediateText()
		{
			foreach (var mediatorItem in _textCollection)
			{
				mediatorItem.Unmediate();
			}
			_textCollection.Clear();
		}

		public void Localize()
		{
			// Requires a mediated view, since _view is used here without a check.
			_view.SetTitleText(_localizationManager.Get("bldng_params"));
		}
	}
}
