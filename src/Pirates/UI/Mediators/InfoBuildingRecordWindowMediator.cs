/*
 * Runs the building info window by delegating to two child mediators: one for the top container
 * and one for the parameters container. Mediate creates them, injects them and binds them to the
 * view's subviews. Each show checks the window data, passes the building's level-1 prefab to the
 * UI info manager, and gives both children the record. It then sets the name, and localizes again
 * only when the language has changed since the last show. HideStart removes the per-show parameter
 * rows, and UnMediate unbinds both children.
 */
using Common;
using Injection;
using MVC;
using Pirates;
using Pirates.Managers;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class InfoBuildingRecordWindowMediator : BaseWindowMediator<InfoUpgradeWindowView>
	{
		[Inject] private IInject _inject;
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private IUIInfoManager _uiInfoManager;
	    
		private InfoBuildingTopContainerMediator _topContainerMediator;
		private InfoBuildingParametersContainerMediator _parametersContainerMediator;
		private InfoBuildingWindowData _windowData;
	    
		private BuildingRecord _buildingRecord;
		/// <summary>
		/// Language used at the last localization. It is null until the first show, so that show
		/// localizes unless the manager's language is also null.
		/// </summary>
		private string _currentLanguage;
	    
		public InfoBuildingRecordWindowMediator() { }
	    
		public override void Mediate(object value)
		{
			base.Mediate(value);
	        
			_topContainerMediator = new InfoBuildingTopContainerMediator();
			_parametersContainerMediator = new InfoBuildingParametersContainerMediator();

			MediateViews();
		}

		public override void UnMediate()
	    {
            base.UnMediate();

			UnmeiateViews();
        }

	    public override void ShowStart()
	    {
            base.ShowStart();

			_windowData = Data as InfoBuildingWindowData;
			if(_windowData == null)
			{
				Close(false);
				return;
			}

			_buildingRecord = _windowData.BuildingRecord;
			// Assumes the record has a level 1 entry.
			_uiInfoManager.Load(_buildingRecord.GetLevel(1).prefab);
	        
			_topContainerMediator.SetData(_buildingRecord);
			_parametersContainerMediator.SetData(_buildingRecord);
			
			SetBuildingName();
	        if (_currentLanguage != _localizationManager.Language)
	        {
		        _currentLanguage = _localizationManager.Language;
		        Localize();
	        }
	    }
	    
	    public override void HideStart()
	    {
		    base.HideStart();
		    
		    // Rows are released on hide because the next show's SetData adds new ones without
		    // releasing the old.
		    _parametersContainerMediator.UnmediateProgressBars();
		    _parametersContainerMediator.UnmediateText();
	    }

        private void MediateViews()
		{
			_inject.Inject(_topContainerMediator);
			_inject.Inject(_parametersContainerMediator);

			_topContainerMediator.Mediate(Target.TopContainerView);
			_parametersContainerMediator.Mediate(Target.ParametersContainerView);
		}

		private void UnmeiateViews()
		{
			_topContainerMediator.Unmediate();
			_parametersContainerMediator.Unmediate();
		}

		private void SetBuildingName()
		{
			Target.SetBuildingNameAndLevel(_localizationManager.Get(_buildingRecord.name), 0);
		}

		private void Localize()
		{
			_parametersContainerMediator.Localize();
		}
	}
}
